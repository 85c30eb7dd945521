/*
 * Result of the workstation certificate revoke action, carrying a TokenObjectState in ObjectState.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.EMS;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class RevokeWorkstationCertificateObjectResult : ServerActionResultBase
    {
        [DataMember]
        public TokenObjectState ObjectState { get; set; }
    }
}
