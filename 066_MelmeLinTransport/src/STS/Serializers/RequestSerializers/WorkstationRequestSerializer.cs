/*
 * Workstation requests send the three base parameters followed by the workstation flag, DNS name,
 * OS name and OS version, matching the workstation-specific fields of
 * WsTrustWorkstationProxyConfig. Concat keeps the base names first and keeps any repeated name
 * rather than merging it.
 */
using System.Linq;
using MelmeLin.Common.ClaimsIdentity;

namespace MelmeLin.Transport.STS.Serializers.RequestSerializers
{
  public class WorkstationRequestSerializer : BaseClientRequestSerializer
  {
    public override string[] GetCustomParameters()
    {
      var parameters = base.GetCustomParameters().Concat(new[]
                                                              {
                                                                JmsClaimsWorkstationAccountIdentity.IsWorkstation,
                                                                JmsClaimsWorkstationAccountIdentity.JmsClientDnsName,
                                                                JmsClaimsWorkstationAccountIdentity.JmsClientOSName,
                                                                JmsClaimsWorkstationAccountIdentity.JmsClientOSVersion
                                                              });
      return parameters.ToArray();
    }
  }//end WorkstationRequestSerializer
}
