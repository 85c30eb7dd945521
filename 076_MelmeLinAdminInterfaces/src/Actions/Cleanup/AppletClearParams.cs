/*
 * Says which applet to clear, how to clear it and which init profile id, if any, to use. The two
 * name properties lack DataMember, so data contract serialization does not carry them.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Actions.Enroll;

namespace MelmeLin.Admin.Interfaces.Actions.Cleanup
{
    [DataContract]
    public class AppletClearParams
    {
        [DataMember]
        public String AppletId { get; set; }

        [DataMember]
        public AppletClearActionType Action { get; set; }

        [DataMember]
        public Int32? InitProfileId { get; set; }

        public String InitProfileName { get; set; }

        public String AppletDisplayName { get; set; }
    }
}
