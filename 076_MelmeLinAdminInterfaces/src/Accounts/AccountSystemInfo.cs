/*
 * Holds an account system's id, type, name, description, container id, user account property
 * metadata and visibility as a data contract. Wrap gives back a copy flagged as wrapped. Calling
 * Wrap again on that copy returns the copy itself instead of copying again. ToString shows the
 * Name.
 */
using MelmeLin.Common;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Interfaces;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Accounts
{
  [DataContract]
  public class AccountSystemInfo : IWrapping<AccountSystemInfo>
  {
    /// <summary>
    /// This field is not a data member, so it is not serialized. A deserialized instance therefore
    /// starts with it false.
    /// </summary>
    protected bool m_Wrapped;

    [DataMember]
    public int Id { get; set; }

    [DataMember]
    public AccountSystemTypeInfo Type { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string ContainerId { get; set; }

    [DataMember]
    public List<IUserAccountPropertyMetadata> UserAccountPropertyMetadata { get; set; }

    [DataMember]
    public bool IsVisible { get; set; }

    public AccountSystemInfo Wrap()
    {
      if (m_Wrapped)
        return this;

      return new AccountSystemInfo
      {
        m_Wrapped = true,
        Id = Id,
        Type = Type,
        Name = Name,
        Description = Description,
        ContainerId = ContainerId,
        UserAccountPropertyMetadata = UserAccountPropertyMetadata,
        IsVisible = IsVisible,
      };
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
