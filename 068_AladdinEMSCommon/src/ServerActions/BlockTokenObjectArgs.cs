/*
 * Arguments for blocking or unblocking one token object, chosen by Unblock; the overridden
 * OperationName returns the fixed string "TOKEN_SYNC".
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class BlockTokenObjectArgs : ServerActionArgsBase
    {
        public override string OperationName { get { return "TOKEN_SYNC"; } }

        [DataMember]
        public int TokenObjectId { get; set; }

        [DataMember]
        public bool Unblock { get; set; }
    }
}
