/*
 * Holds the progress of a token sync action: the token's internal and string ids, the user and
 * workstation, the current state, restrictions, behaviour type, step index, client context and the
 * report items gathered so far. ToString sums these up on one line and shows N/A when no user is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
    [DataContract]
    public class SyncTokenActionContext : ActionContext
    {
        /// <summary>
        /// Defaults are ReadData state, step 0, no restrictions, Admin behaviour and an empty item
        /// list. A DataContractSerializer does not run this constructor, so deserialized contexts
        /// take the payload's values.
        /// </summary>
        public SyncTokenActionContext()
        {
            StepIndex = 0;
            this.State = SyncState.ReadData;
            this.Restrictions = SyncRestriction.None;
            this.BehaviourType = ActionBehaviourType.Admin;
            this.ReportItems = new List<SyncReportItem>();
        }

        [DataMember]
        public int InternalTokenId { get; set; }

        [DataMember]
        public string ExternalTokenId { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public Workstation Workstation { get; set; }

        [DataMember]
        public SyncState State { get; set; }

        [DataMember]
        public SyncRestriction Restrictions { get; set; }

        [DataMember] 
        public ActionBehaviourType BehaviourType { get; set; }

        [DataMember]
        public List<SyncReportItem> ReportItems { get; set; }

        [DataMember]
        public int StepIndex { get; set; }

        [DataMember]
        public Guid ClientContextId { get; set; }

        [DataMember]
        public int NormativeDocumentsCount { get; set; }

        public override string ToString()
        {
            // ReportItems must be non-null here. Only the number of items is printed, not the
            // items themselves.
            return string.Format(
                "State: '{0}', InternalTokenId: '{1}', ExternalTokenId: '{2}', UserId: '{3}', UserName: '{4}', BehaviourType: '{5}', Restrictions: '{6}', ReportItemsCount: '{7}', ClientContextId: '{8}', Normative Docs: '{9}'",

                State,

                InternalTokenId,

                ExternalTokenId ?? "null",

                User != null ? User.Id.ToString() : "N/A",

                User != null ? User.AccountName : "N/A",

                BehaviourType,

                Restrictions,

                ReportItems.Count(),

                ClientContextId,

                NormativeDocumentsCount.ToString()

            );
        }
    }
}
