/*
 * Describes how one applet type is enrolled: its identity, label, usage, admin and client
 * initialization types, and whether label and usage may be changed. The comparer defines when two
 * descriptions count as the same enrollment setting. EnrollAppletTypes uses it to compare whole
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    [DataContract]
    public class EnrollAppletTypeInfo
    {
        [DataMember]
        public string AppletTypeDisplayName { get; set; }

        [DataMember]
        public string AppletTypeName { get; set; }

        [DataMember]
        public string AppletTypeGlobalId { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Usage { get; set; }

        [DataMember]
        public TokenInitializationType AdminInitType { get; set; }

        [DataMember]
        public TokenInitializationType ClientInitType { get; set; }

        [DataMember]
        public bool ChangeLabel { get; set; }

        [DataMember]
        public bool ChangeUsage { get; set; }

        public override string ToString()
        {
            // Placeholder numbers follow the argument order, not the order in the text: {6} and
            // {7} are the two names and {8} is ChangeUsage.
            return string.Format("AppletTypeGlobalId='{0}' AppletTypeDisplayName='{6}' AppletTypeName='{7}' Label='{1}' Usage='{2}' AdminInitType='{3}' ClientInitType='{4}' ChangeLabel='{5}' ChangeUsage='{8}'",
                 AppletTypeGlobalId, Label, Usage, AdminInitType, ClientInitType, ChangeLabel, AppletTypeDisplayName, 
                 AppletTypeName, ChangeUsage);
        }
    }

    /// <summary>
    /// The display name and type name play no part in equality. Only the global id, label, usage,
    /// both init types and the two change flags count.
    /// </summary>
    public class EnrollAppletTypeInfoComparer : IEqualityComparer<EnrollAppletTypeInfo>
    {
        public bool Equals(EnrollAppletTypeInfo x, EnrollAppletTypeInfo y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // The global id compares case-insensitively, so "abc" and "ABC" match. Label and Usage
            // compare ordinally and case-sensitively.
            if (!string.Equals(x.AppletTypeGlobalId, y.AppletTypeGlobalId, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return
                x.ChangeLabel == y.ChangeLabel &&
                x.ChangeUsage == y.ChangeUsage &&
                x.AdminInitType == y.AdminInitType &&
                x.ClientInitType == y.ClientInitType &&
                x.Label == y.Label &&
                x.Usage == y.Usage;
        }

        /// <summary>
        /// Hashes the same fields as Equals. The id is hashed case-insensitively, so ids that
        /// differ only in case give the same hash. x must not be null.
        /// </summary>
        public int GetHashCode(EnrollAppletTypeInfo x)
        {
            unchecked
            {
                return
                    (x.AppletTypeGlobalId == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(x.AppletTypeGlobalId)) ^
                    (x.Label == null ? 0 : x.Label.GetHashCode()) ^
                    (x.Usage == null ? 0 : x.Usage.GetHashCode()) ^
                    x.AdminInitType.GetHashCode() ^
                    x.ClientInitType.GetHashCode() ^
                    x.ChangeLabel.GetHashCode() ^
                    x.ChangeUsage.GetHashCode();
            }
        }
    }
}
