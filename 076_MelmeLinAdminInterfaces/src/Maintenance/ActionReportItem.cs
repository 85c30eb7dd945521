/*
 * One detail row of an action report, serialized entirely as XML attributes. The constructor makes
 * Info the default category, so rows that never set one are informational.
 */
using System;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class ActionReportItem
  {
    public ActionReportItem()
    {
      Category = ReportItemCategory.Info;
    }

    [XmlAttribute]
    public ReportItemCategory Category { get; set; }

    [XmlAttribute]
    public string Action { get; set; }

    [XmlAttribute]
    public string ExternalId { get; set; }

    [XmlAttribute]
    public string ObjectName { get; set; }

    [XmlAttribute]
    public string Parameters { get; set; }

    [XmlAttribute]
    public string Exception { get; set; }
  }
}
