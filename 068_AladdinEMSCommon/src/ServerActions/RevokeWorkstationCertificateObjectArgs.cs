/*
 * Arguments naming one token object by id for revoking a workstation certificate object;
 * OperationName returns "EMS_WS_CERTIFICATE_OBJECT_DELETE".
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class RevokeWorkstationCertificateObjectArgs : ServerActionArgsBase
    {
        [DataMember]
        public Int32 TokenObjectId { get; set; }

        public override string OperationName { get { return "EMS_WS_CERTIFICATE_OBJECT_DELETE"; } }
    }
}
