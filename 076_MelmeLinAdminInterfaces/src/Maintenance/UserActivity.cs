/*
 * Data carrier for one user's activity: the user's identifiers and names, and nullable creation
 * and last activity dates.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class UserActivity
  {
    public UserActivity()
    {
    }

    [DataMember]
    public int UserId { get; set; }

    [DataMember]
    public string UserExternalId { get; set; }

    [DataMember]
    public string AccountName { get; set; }

    [DataMember]
    public string FullName { get; set; }

    [DataMember]
    public DateTime? CreatedDate { get; set; }

    [DataMember]
    public DateTime? LastActivityDate { get; set; }
  }
}
