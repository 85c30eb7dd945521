/*
 * Data carrier for one workstation's activity: its identifiers, its NetBIOS name, and nullable
 * creation and last activity dates.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class WorkstationActivity
  {
    public WorkstationActivity()
    {
    }

    [DataMember]
    public int WorkstationId { get; set; }

    [DataMember]
    public string WorkstationExternalId { get; set; }

    [DataMember]
    public string NetBIOSName { get; set; }

    [DataMember]
    public DateTime? CreatedDate { get; set; }

    [DataMember]
    public DateTime? LastActivityDate { get; set; }
  }
}
