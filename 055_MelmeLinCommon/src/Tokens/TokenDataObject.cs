/*
 * Data-contract record for one stored token data object: a numeric handle, application and label
 * strings, three flags and a raw byte value. TokenDataObjectSearch mirrors these fields, except
 * the handle, as optional values.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Common.Tokens {
   [DataContract]
   public class TokenDataObject {
#region properties
      [DataMember]
      public int    Handle { get; set; }
      [DataMember]
      public string Application { get; set; }
      [DataMember]
      public string Label { get; set; }
      [DataMember]
      public bool   Token { get; set; }
      [DataMember]
      public bool   Private { get; set; }
      [DataMember]
      public bool   Modifiable { get; set; }
      [DataMember]
      public byte[] Value { get; set; }
#endregion
   }//public class TokenDataObject...
}
