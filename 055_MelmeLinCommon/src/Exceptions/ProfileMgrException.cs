/*
 * Defines the exception type for profile-management failures, together with a catalogue of string
 * identifiers that callers pass to it as its ID. Each identifier's value is spelled exactly as its
 * field name, so a thrown ID can be traced back to its field by text search. The four ordinary
 * constructors hand their arguments unchanged to EAPLocaleException. A fifth constructor supports
 * .NET serialization of the exception.
 */
using System;

using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// This attribute pairs with the SerializationInfo constructor at the bottom of the class, and
    /// both must stay for instances to be deserialized.
    /// </summary>
    [Serializable]
    public class ProfileMgrException : EAPLocaleException
    {
        /// <summary>
        /// Identifiers are static readonly rather than const. Their values are read at run time and
        /// are not copied into callers' compiled code, but they cannot appear as switch case labels
        /// or attribute arguments.
        /// </summary>
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_ALREADY_EXIST =
            "E_EAP_PROFILE_PROFILEMETADATA_ALREADY_EXIST";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_REGISTER_FAILED =
            "E_EAP_PROFILE_PROFILEMETADATA_REGISTER_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_NOT_EXIST =
            "E_EAP_PROFILE_PROFILEMETADATA_NOT_EXIST";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_UNREGISTER_FAILED =
            "E_EAP_PROFILE_PROFILEMETADATA_UNREGISTER_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_UPDATE_FAILED =
            "E_EAP_PROFILE_PROFILEMETADATA_UPDATE_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_ALREADY_DELETED =
            "E_EAP_PROFILE_PROFILEMETADATA_ALREADY_DELETED";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_ENUMERATE_FAILED =
            "E_EAP_PROFILE_PROFILEMETADATA_ENUMERATE_FAILED";

        /// <summary>
        /// Profile-level keys mirror the metadata group above but differ in the PROFILE versus
        /// PROFILEMETADATA segment, so picking from the wrong group yields a different ID string.
        /// </summary>
        public static readonly string E_EAP_PROFILE_PROFILE_REGISTER_FAILED =
            "E_EAP_PROFILE_PROFILE_REGISTER_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_UNREGISTER_FAILED =
            "E_EAP_PROFILE_PROFILE_UNREGISTER_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_LINK_CHECK_FAILED =
            "E_EAP_PROFILE_PROFILE_LINK_CHECK_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_UNREGISTER_LINKEXIST =
            "E_EAP_PROFILE_PROFILE_UNREGISTER_LINKEXIST";
        public static readonly string E_EAP_PROFILE_PROFILE_UPDATE_FAILED =
            "E_EAP_PROFILE_PROFILE_UPDATE_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_ENUMERATE_FAILED =
            "E_EAP_PROFILE_PROFILE_ENUMERATE_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_ALREADY_EXIST =
            "E_EAP_PROFILE_PROFILE_ALREADY_EXIST";
        public static readonly string E_EAP_PROFILE_PROFILE_NOT_EXIST =
            "E_EAP_PROFILE_PROFILE_NOT_EXIST";
        public static readonly string E_EAP_PROFILE_PROFILE_ALREADY_DELETED =
            "E_EAP_PROFILE_PROFILE_ALREADY_DELETED";
        public static readonly string E_EAP_PROFILE_LINKEDPROFILEMETADATA_NOT_EXIST =
            "E_EAP_PROFILE_LINKEDPROFILEMETADATA_NOT_EXIST";

        /// <summary>
        /// Keys for parameter and identifier validation.
        /// </summary>
        public static readonly string E_EAP_PROFILE_PARAM_NOT_EXIST =
            "E_EAP_PROFILE_PARAM_NOT_EXIST";
        public static readonly string E_EAP_PROFILE_PARAM_INVALID_TYPE =
            "E_EAP_PROFILE_PARAM_INVALID_TYPE";
        public static readonly string E_EAP_PROFILE_PARAM_EMPTY =
            "E_EAP_PROFILE_PARAM_EMPTY";
        public static readonly string E_EAP_PROFILE_INVALID_ID =
            "E_EAP_PROFILE_INVALID_ID";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_GET =
            "E_EAP_PROFILE_PROFILEMETADATA_GET";
        public static readonly string E_EAP_PROFILE_PROFILE_GET=
                    "E_EAP_PROFILE_PROFILE_GET";

        /// <summary>
        /// Keys for import and export failures of both metadata and profiles.
        /// </summary>
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_IMPORT_FAILED =
            "E_EAP_PROFILE_PROFILEMETADATA_IMPORT_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_EXPORT_FAILED =
            "E_EAP_PROFILE_PROFILEMETADATA_EXPORT_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_IMPORT_FAILED =
            "E_EAP_PROFILE_PROFILE_IMPORT_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_EXPORT_FAILED =
            "E_EAP_PROFILE_PROFILE_EXPORT_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_INCORRECT =
            "E_EAP_PROFILE_PROFILEMETADATA_INCORRECT";
        /// <summary>
        /// This value differs from E_EAP_PROFILE_PROFILEMETADATA_ALREADY_EXIST only by the missing
        /// underscore, so the two are separate keys and code comparing IDs must use the exact field
        /// it expects.
        /// </summary>
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_ALREADYEXIST =
            "E_EAP_PROFILE_PROFILEMETADATA_ALREADYEXIST";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_EMPTYCODE =
            "E_EAP_PROFILE_PROFILEMETADATA_EMPTYCODE";
        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_EMPTYNAME =
            "E_EAP_PROFILE_PROFILEMETADATA_EMPTYNAME";

//Для AccountSystem
        public static readonly string E_EAP_PROFILE_ACCOUNTSYSTEM_ISNOTEXIST =
            "E_EAP_PROFILE_ACCOUNTSYSTEM_ISNOTEXIST";

        /// <summary>
        /// Keys below cover object lookup, attach and detach, links and container fetching.
        /// </summary>
        public static readonly string E_EAP_PROFILE_OBJECT_NOTFOUND =
            "E_EAP_PROFILE_OBJECT_NOTFOUND";
        public static readonly string E_EAP_PROFILE_ATTACH_FAILED =
            "E_EAP_PROFILE_ATTACH_FAILED";
        public static readonly string E_EAP_PROFILE_DETACH_FAILED =
            "E_EAP_PROFILE_DETACH_FAILED";
        public static readonly string E_EAP_PROFILE_LINK_ALREADY_EXIST =
            "E_EAP_PROFILE_LINK_ALREADY_EXIST";
        public static readonly string E_EAP_PROFILE_LINK_ISNOT_EXIST =
            "E_EAP_PROFILE_LINK_ISNOT_EXIST";
        public static readonly string E_EAP_PROFILE_LINK_ALREADY_DELETED =
            "E_EAP_PROFILE_LINK_ALREADY_DELETED";
        public static readonly string E_EAP_PROFILE_PROFILEVERSION_NOT_EXIST =
            "E_EAP_PROFILE_PROFILEVERSION_NOT_EXIST";
        public static readonly string E_EAP_PROFILE_PROFILE_GET_CURRENT_PROFILES_FAILED =
            "E_EAP_PROFILE_PROFILE_GET_CURRENT_PROFILES_FAILED";
        public static readonly string E_EAP_PROFILE_GETOBJECT_FAILED =
           "E_EAP_PROFILE_GETOBJECT_FAILED";
        public static readonly string E_EAP_PROFILE_PROPAGATE_SWITCH_FAILED =
            "E_EAP_PROFILE_PROPAGATE_SWITCH_FAILED";
        public static readonly string E_EAP_PROFILE_PROPAGATE_FETCH =
            "E_EAP_PROFILE_PROPAGATE_FETCH";
        public static readonly string E_EAP_PROFILE_PROFILE_CONTAINERS_FETCH_FAILED =
            "E_EAP_PROFILE_PROFILE_CONTAINERS_FETCH_FAILED";
        public static readonly string E_EAP_PROFILE_PROFILE_TO_CONTAINER_LINKS_FETCH_FAILED =
            "E_EAP_PROFILE_PROFILE_TO_CONTAINER_LINKS_FETCH_FAILED";

        public static readonly string E_EAP_PROFILE_PROFILE_TO_CONTAINER_LINK_UPDATE_FAILED =
            "E_EAP_PROFILE_PROFILE_TO_CONTAINER_LINK_UPDATE_FAILED";

        public static readonly string E_EAP_PROFILE_PROFILE_TO_CONTAINER_NOTFOUND =
            "E_EAP_PROFILE_PROFILE_TO_CONTAINER_NOTFOUND";

        public static readonly string E_EAP_PROFILE_PROFILE_TO_CONTAINER_INCORRECTFILTER =
            "E_EAP_PROFILE_PROFILE_TO_CONTAINER_INCORRECTFILTER";

        public static readonly string E_EAP_PROFILE_CONTAINER_TO_CONTAINER_LINKS_FETCH_FAILED =
            "E_EAP_PROFILE_CONTAINER_TO_CONTAINER_LINKS_FETCH_FAILED";

        public static readonly string E_EAP_PROFILE_CONTAINER_LINKS_FETCH_FAILED =
            "E_EAP_PROFILE_CONTAINER_LINKS_FETCH_FAILED";

        public static readonly string E_EAP_PROFILE_PROFILEVALUES_COUNT =
            "E_EAP_PROFILE_PROFILEVALUES_COUNT";

        public static readonly string E_EAP_PROFILE_PROFILEMETADATA_PROFILE_EXIST =
            "E_EAP_PROFILE_PROFILEMETADATA_PROFILE_EXIST";

        /// <summary>
        /// The ID, the wrapped cause and the format arguments all pass straight to the base
        /// constructor. A call such as new ProfileMgrException(id, ex, name) binds here, because
        /// the second argument converts exactly to Exception.
        /// </summary>
        public ProfileMgrException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }

        /// <summary>
        /// With params, new ProfileMgrException(id, "a", 5) packs "a" and 5 into Args. A call with
        /// only an ID and an Exception does not land here, because the (string, Exception) overload
        /// is a better match than the expanded params form.
        /// </summary>
        public ProfileMgrException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }

        /// <summary>
        /// Chosen for new ProfileMgrException(id, ex) when no format arguments are needed, so the
        /// exception is kept as the inner cause rather than becoming a format argument.
        /// </summary>
        public ProfileMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }

        /// <summary>
        /// Bare-ID form for messages that take no arguments and wrap no cause.
        /// </summary>
        public ProfileMgrException(string ID)
            : base(ID)
        {
        }

        /// <summary>
        /// Used when a serialized instance is rebuilt. It reads nothing itself because the class
        /// holds no instance fields, and it leaves restoring state to the base class.
        /// </summary>
        public ProfileMgrException(SerializationInfo info, StreamingContext context) : base(info,context)
        {
        }
    }
}
