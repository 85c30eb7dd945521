/*
 * Holds a serializable name and OID pair for one enhanced key usage, with a round trip to and from
 * a "Name,OID;Name,OID" string.
 */
namespace MelmeLin.Common.Crypto
{
  using System;
  using System.Linq;
  using System.Runtime.Serialization;
  using SYRERIX.Common;

  [DataContract]
  public class EnchancedKeyUsageItem
  {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string OID { get; set; }

    public override string ToString()
    {
      return string.Format("{0} ({1})", Name, OID);
    }

    public static EnchancedKeyUsageItem[] CreateArrayFromString(string source)
    {
      Helpers.CheckNullOrEmpty(source, "source");

      // Each ';'-separated entry is split on ','. Entries without exactly two parts are silently
      // dropped, so "a,1.2;b" yields a single item with Name "a" and OID "1.2".
      return source.Split(';').Select(
          ekuValue => new
          {
            ekuValue = ekuValue,
            arr = ekuValue.Split(',')
          }
        )
        .Where(a => a.arr.Length == 2 )
        .Select(
          a => new EnchancedKeyUsageItem { Name = a.arr[0], OID = a.arr[1] }
        )
        .ToArray();
    }

    public static string SaveArrayToString(EnchancedKeyUsageItem[] items)
    {
      Helpers.CheckNull(items, "items");

      // Writes the same format that CreateArrayFromString reads.
      return string.Join(";", items.Select(eku => (eku.Name + "," + eku.OID)).ToArray());
    }

  }
}
