/*
 * Describes one kind of account system as a serializable data contract, with its identifier, name,
 * description and flags for which features that kind supports.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Remoting;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract()]
    public class AccountSystemTypeInfo
    {
        [DataMember()]
        public Guid TypeId { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public string Description { get; set; }

        [DataMember()]
        public bool SupportPrimaryAccountSystem { get; set; }

        [DataMember()]
        public bool SupportTemporaryUserAccess { get; set; }

        [DataMember()]
        public bool SupportVirtualListViewCustomization { get; set; }

        public AccountSystemTypeInfo()
        {
            // A new instance reports no support for any feature, because this flag is set here and
            // the other two flags keep the bool default of false.
            SupportVirtualListViewCustomization = false;
        }
    }
}
