/*
 * Report for one execution of a maintenance plan: which plan and application ran, for which
 * account, when, with what result status and error counts. It also holds one ActionReport per
 * action.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class MaintenancePlanReport
  {
    public Guid GlobalId { get; set; }

    public string Name { get; set; }

    public string ApplicationName { get; set; }

    public Guid ProcessGuid { get; set; }

    public string AccountName { get; set; }

    public string UserExternalId { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public string ResultStatus { get; set; }

    public int FatalErrorCount { get; set; }

    public int ErrorCount { get; set; }

    [XmlIgnore]
    private List<ActionReport> _actionReports = new List<ActionReport>();

    /// <summary>
    /// The list is created with the report and is read-only, so callers add to it.
    /// </summary>
    public List<ActionReport> ActionReports
    {
      get { return _actionReports; }
    }
  }
}
