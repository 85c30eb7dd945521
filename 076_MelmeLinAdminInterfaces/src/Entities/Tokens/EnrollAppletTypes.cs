/*
 * Groups enrollment settings for several applet types under one applet type name and converts them
 * to and from XML through SerializationHelpers. The extensions compare a group either with a list
 * of applets by global id or with another group element by element. The collection type serializes
 * several groups together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Admin.Interfaces.DataObject;
using SYRERIX.Common;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    [DataContract]
    public class EnrollAppletTypes
    {
        /// <summary>
        /// Parameters is never null after construction, so Add and AddRange can append at once.
        /// </summary>
        public EnrollAppletTypes()
        {
            Parameters = new List<EnrollAppletTypeInfo>();
        }

        [DataMember]
        public List<EnrollAppletTypeInfo> Parameters { get; set; }

        [DataMember]
        public string AppletTypeName { get; set; }

        public void AddRange(IEnumerable<EnrollAppletTypeInfo> enrollAppletTypeInfos)
		{
			this.Parameters.AddRange(enrollAppletTypeInfos);
		}

        public void Add(EnrollAppletTypeInfo enrollAppletTypeInfo)
		{
			this.Parameters.Add(enrollAppletTypeInfo);
		}

        public string ToXml()
        {
            return SerializationHelpers.Serialize(this);
        }

        public static EnrollAppletTypes FromXml(string xml)
        {
            return SerializationHelpers.Deserialize<EnrollAppletTypes>(xml);
        }
    }

    public static class EnrollAppletTypesExtension
    {
        public static bool AppletsEqual(this EnrollAppletTypes enrollAppletTypes, IEnumerable<Applet> applets)
        {
            if (applets == null)
            {
                return false;
            }

            List<Applet> appletsList = applets.ToList();

            if (enrollAppletTypes.Parameters.Count != appletsList.Count)
            {
                return false;
            }

            // Blank ids are left out of the comparison but still count toward the length check
            // above. Each remaining id must parse as a Guid, so text format and letter case do not
            // matter. Example: one blank id and one real id against two applets with ids gives one
            // id versus two, so the result is false.
            var enrollTypesIds =
                enrollAppletTypes.Parameters.Where(e => !string.IsNullOrWhiteSpace(e.AppletTypeGlobalId))
                .Select(e => Guid.Parse(e.AppletTypeGlobalId))
                .OrderBy(e => e);

            var appletsTypesIds =
                 appletsList.Where(e => !string.IsNullOrWhiteSpace(e.GlobalId))
                .Select(e => Guid.Parse(e.GlobalId))
                .OrderBy(e => e);

            return enrollTypesIds.SequenceEqual(appletsTypesIds);
        }

        public static bool ElementsEqual(this EnrollAppletTypes enrollAppletTypes, EnrollAppletTypes outer)
        {
            if (outer == null)
            {
                return false;
            }

            if (outer.Parameters.Count != enrollAppletTypes.Parameters.Count)
            {
                return false;
            }

            // Both lists are sorted by lower-cased id, with null ids first, then compared pairwise
            // with EnrollAppletTypeInfoComparer. The sort is stable, so entries that share an id
            // must appear in the same relative order in both lists.
            return enrollAppletTypes.Parameters.OrderBy(a => a.AppletTypeGlobalId == null ? null : a.AppletTypeGlobalId.ToLower()).SequenceEqual(outer.Parameters.OrderBy(a => a.AppletTypeGlobalId == null ? null : a.AppletTypeGlobalId.ToLower()), new EnrollAppletTypeInfoComparer());
        }

    }

    /// <summary>
    /// Serialized as a plain list of EnrollAppletTypes.
    /// </summary>
    [CollectionDataContract]
    public class EnrollAppletTypesCollection : List<EnrollAppletTypes>
    {
        public const string EnrollSettingsModeKey = "EnrollSettingsMode";
        public const string AppletTypesInfoKey = "AppletTypesInfo";

        public EnrollAppletTypesCollection() : base(){}

        public string ToXml()
        {
            return SerializationHelpers.Serialize(this);
        }

        public static EnrollAppletTypesCollection FromXml(string xml)
        {
            return SerializationHelpers.Deserialize<EnrollAppletTypesCollection>(xml);
        }
    }
}
