/*
 * Optional filter fields that match TokenDataObject. Null marks a field as unset, which is why the
 * three flags are nullable.
 */
namespace MelmeLin.Common.Tokens {
   public class TokenDataObjectSearch {
#region properties
      public string Application { get; set; }
      public string Label { get; set; }
      public bool?  Token { get; set; }
      public bool?  Private { get; set; }
      public bool?  Modifiable { get; set; }
      public byte[] Value { get; set; }
#endregion

      /// <summary>
      /// True only when all six fields are null. An empty Label string or an empty Value array
      /// counts as set.
      /// </summary>
      public bool IsEmpty() {
         return Application == null
                && Label == null
                && Token == null
                && Private == null
                && Modifiable == null
                && Value == null;
      }

      public override string ToString() {
         // Null flags and a null Value print as NULL, and Value prints as hex with no separator.
         // Null strings print as nothing between the quotes.
         return string.Format("Application='{0}' Label='{1}' Token='{2}' Private='{3}' Modifiable='{4}' Value='{5}'",
                              Application,
                              Label,
                              Token.HasValue ? Token.Value.ToString() : "NULL",
                              Private.HasValue ? Private.Value.ToString() : "NULL",
                              Modifiable.HasValue ? Modifiable.Value.ToString() : "NULL",
                              Value == null ? "NULL" : Helpers.ByteArrayToHexString(Value, string.Empty)
            );
      }
   }//public class...
}
