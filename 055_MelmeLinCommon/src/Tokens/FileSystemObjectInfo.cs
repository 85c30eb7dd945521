/*
 * Data-contract records that describe a directory tree and its files, each with separate read and
 * write access levels of type TokenAuthType. A directory links up through Parent and down through
 * Childs. A file points to its containing directory and records its size as an int.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Common.Tokens {

   [DataContract]
   public class TokenDir : ITokenDir {
      #region properties
      [DataMember]
      public string Name { get; set; }      
      [DataMember]
      public string DisplayName { get; set; }      
      [DataMember]
      public ITokenDir Parent  { get; set; }
      [DataMember]
      public ITokenDir[] Childs  { get; set; }           
      [DataMember]
      public TokenAuthType ReadAccess { get; set; }
      [DataMember]
      public TokenAuthType WriteAccess { get; set; }  
      #endregion
   }

   [DataContract]
   public class TokenFile : ITokenFile {
      #region properties
      [DataMember]
      public ITokenDir Dir { get; set; }
      [DataMember]
      public string FileName { get; set; }
      [DataMember]
      public string DisplayName { get; set; }      
      [DataMember]
      public int  Size { get; set; }
      [DataMember]
      public TokenAuthType ReadAccess { get; set; }
      [DataMember]
      public TokenAuthType WriteAccess { get; set; }
      #endregion
   }
}
