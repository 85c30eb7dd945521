/*
 * Returns the enrollment context: the token, revoke details (id, reason, comment and restore flag)
 * and the authentication factor type. RevokedTokenId and RevokeReason are nullable, so null means
 * the value is absent.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class GetEnrollContextCommandResult : EnrollCommandResultBase
    {
        [DataMember]
        public Token Token { get; set; }

        [DataMember]
        public Int32? RevokedTokenId { get; set; }

        [DataMember]
        public TokenRevokeReason? RevokeReason { get; set; }

        [DataMember]
        public String RevokeComment { get; set; }

        [DataMember]
        public Boolean RevokeWithRestore { get; set; }

        [DataMember]
        public AuthFactorType AuthFactorType { get; set; }
    }
}
