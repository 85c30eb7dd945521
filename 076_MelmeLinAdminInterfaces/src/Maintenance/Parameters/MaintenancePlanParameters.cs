/*
 * Named maintenance plan parameters stored as a string-to-object dictionary, with XML
 * serialization and a readable form. For example, {Days: 30} prints as Days='30', and GetInfo
 * returns the same text.
 */
using System.Linq;
using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.Maintenance.Parameters
{
  public class MaintenancePlanParameters : XmlSerializableDictionary<string, object>
  {
    public string Serialize()
    {
        return XmlSerializationHelpers.Serialize(this);
    }

    public string GetInfo()
    {
        return ToString();
    }

    public override string ToString()
    {
      return string.Join(", ", this.Select((p => string.Format("{0}='{1}'", p.Key, p.Value))));
    }
  }
}
