/*
 * Records, for each license key, the date a license was first installed on a server instance. The
 * data-contract types let this state travel between processes. ServerState keeps the entries in a
 * dictionary keyed by license key, and ServerStateItem holds one key with its install date.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common;
using log4net;

namespace MelmeLin.Admin.Interfaces.Licensing
{
  [Serializable]
  [DataContract]
  public class ServerState
  {
    [DataMember]
    public Guid InstanceId { get; set; }

    [DataMember(Name = "Licenses")]
    public XmlSerializableDictionary<string, ServerStateItem> Licenses { get; set; }

    public ServerState()
    {

    }

    public bool ContainsLicenseKey(string licenseKey)
    {
      return Licenses.ContainsKey(licenseKey);
    }

    public DateTime? GetLicenseInstallDate(string licenseKey)
    {
      ServerStateItem item = null;
      if (Licenses.TryGetValue(licenseKey, out item))
      {
        return item.InstallDate;
      }
      return null;
    }

    public void SetLicenseInstallDate(string licenseKey)
    {
      if (Licenses == null)
        Licenses = new XmlSerializableDictionary<string, ServerStateItem>();

      // Only the first call for a key records a date, so later calls keep the original install
      // date. The stored value is today's UTC date with no time part.
      if (!Licenses.ContainsKey(licenseKey))
      {
        Licenses[licenseKey] = new ServerStateItem
        {
          LicenseKey = licenseKey,
          InstallDate = DateTime.UtcNow.Date
        };
      }
    }
  }

  [Serializable]
  [DataContract]
  public class ServerStateItem
  {
    [DataMember]
    public string LicenseKey { get; set; }

    [DataMember]
    public DateTime? InstallDate { get; set; }
  }
}
