/*
 * A serializable result that holds the linked account systems as a list of strings, or null if
 * none was set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Accounts
{
  [DataContract]
  public class RegisterUserResult
  {
    [DataMember]
    public List<string> LinkedAccountSystems { get; set; }
  }
}
