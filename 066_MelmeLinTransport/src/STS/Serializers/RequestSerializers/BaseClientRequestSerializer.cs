/*
 * Names the extra request parameters every client sends to the STS: client assembly version,
 * client transport version and workstation full name. Subclasses append their own names after
 * these three, so this order always comes first.
 */
using System.Collections.Generic;
using MelmeLin.Common.ClaimsIdentity;

namespace MelmeLin.Transport.STS.Serializers.RequestSerializers
{
  public class BaseClientRequestSerializer : JmsBaseRequestSerializer
  {
    public override string[] GetCustomParameters()
    { 
        var baseParameters = new List<string>
                                 {
                                   JmsClaimsUserAccountIdentity.ClientAssemblyVersionParameter,
                                   JmsClaimsUserAccountIdentity.ClientTransportVersionParameter,
                                   JmsAuthInfo.JmsClientWorkstationFullName
                                 };
        return baseParameters.ToArray();
    }
  }//end BaseClientRequestSerializer
}
