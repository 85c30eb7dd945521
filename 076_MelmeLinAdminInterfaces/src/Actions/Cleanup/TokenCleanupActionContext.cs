/*
 * Holds the state of a token cleanup action: the token's internal and string ids, the enrolling
 * applet and its parameters, the user, the client context, a document count, an exception and a
 * full-clear flag.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Cleanup
{
    [DataContract]
    public class TokenCleanupActionContext : ActionContext
    {
        public TokenCleanupActionContext()
        {
        }

        [DataMember]
        public int InternalTokenId { get; set; }

        [DataMember]
        public String TokenId { get; set; }

        [DataMember]
        public String EnrollingAppletGlobalId { get; set; }

        /// <summary>
        /// Reuses the enrollment parameter type, with one entry per applet.
        /// </summary>
        [DataMember]
        public EnrollAppletParams[] EnrollAppletParams { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public Guid ClientContextId { get; set; }

        [DataMember]
        public int NormativeDocumentsCount { get; set; }

        [DataMember]
        public Exception Exception { get; set; }

        [DataMember]
        public Boolean FullClearFlag { get; set; }
        
    }
}
