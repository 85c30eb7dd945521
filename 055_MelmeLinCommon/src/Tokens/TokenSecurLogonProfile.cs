/*
 * Record of a stored logon profile for one domain user, marked for both binary and data-contract
 * serialization. ToString prints every field, with the encrypted password as dash-separated hex.
 * GetExternalId builds an upper-cased domain-and-user key.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Tokens {
   [Serializable]
   [DataContract]
   public class TokenSecurLogonProfile {
      public const int ProfileTypeManual = 1;
      public const int ProfileTypeRandom = 2;

      [DataMember]
      public int      FileNameKey { get; set; }
      [DataMember]
      public string   DomainName { get; set; }
      [DataMember]
      public string   UserName { get; set; }
      [DataMember]
      public int      ProfileType { get; set; }
      [DataMember]
      public string   Sid { get; set; }
      [DataMember]
      public DateTime PasswordChangeDate { get; set; }
      [DataMember]
      public bool     IsDefault { get; set; }
      [DataMember]
      public DateTime CreatedDate { get; set; }
      [DataMember]
      public byte[]   EncryptedPassword { get; set; }
      [DataMember]
      public string   AppletId { get; set; }

      /// <summary>
      /// Null strings print as nothing between the quotes. Dates use the current culture's default
      /// format.
      /// </summary>
      public override string ToString() {
         return string.Format("FileNameKey='{0}' DomainName='{1}' UserName='{2}' Sid='{3}' IsDefault='{4}' " +
                              "ProfileType='{5}' AppletId='{6}' CreateDate='{7}' PasswordChangeDate='{8}' " +
                              "EncryptedPassword='{9}'",
                              FileNameKey, DomainName, UserName, Sid, IsDefault,
                              ProfileType, AppletId, CreatedDate, PasswordChangeDate,
                              EncryptedPassword == null ? "NULL" : Helpers.ByteArrayToHexString(EncryptedPassword, "-"));
      }

      /// <summary>
      /// For example, domain corp and user ann give CORP_ANN. A null part becomes empty, so a null
      /// domain gives _ANN.
      /// </summary>
      public string GetExternalId() {
         return string.Format("{0}_{1}", DomainName, UserName).ToUpper();
      }
   }//public class TokenSecurLogonProfile...
}
