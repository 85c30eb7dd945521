/*
 * Summary of one action within a maintenance run: its time span, how many objects it handled, its
 * error counts and its detail rows.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class ActionReport
  {
    public string Name { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public int ObjectCount { get; set; }

    public int FatalErrorCount { get; set; }

    public int ErrorCount { get; set; }

    [XmlIgnore]
    private List<ActionReportItem> _reportItems = new List<ActionReportItem>();

    /// <summary>
    /// The list is created with the report and has no setter, so callers add items to it.
    /// </summary>
    public List<ActionReportItem> ReportItems
    {
      get { return _reportItems; }
    }
  }
}
