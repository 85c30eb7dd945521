/*
 * Describes one key/value parameter of an account system, with its description, whether it is
 * mandatory and the editor kind attached to it.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Accounts
{
  public enum AccountSystemParameterEditor
  {
    /// <summary>
    /// None is 0, so it is the Editor value of any instance whose editor was never set.
    /// </summary>
    None,
    Password,
    DatabaseConnectionString,
    ActiveDirectoryPath,
  }

  [DataContract]
  public class AccountSystemParameterInfo
  {
    [DataMember]
    public string Key { get; set; }

    [DataMember]
    public string Value { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public bool Mandatory { get; set; }

    [DataMember]
    public AccountSystemParameterEditor Editor { get; set; }

    public AccountSystemParameterInfo() { }
    /// <summary>
    /// This constructor sets every property except Value, which stays null until it is assigned.
    /// </summary>
    public AccountSystemParameterInfo(string key, string description, bool mandatory, AccountSystemParameterEditor editor)
    {
      Key = key;
      Description = description;
      Mandatory = mandatory;
      Editor = editor;
    }
  }
}
