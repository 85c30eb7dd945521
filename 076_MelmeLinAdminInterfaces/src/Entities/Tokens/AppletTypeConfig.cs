/*
 * Holds the global ids of the supported applet types and filters token-initialization profile
 * metadata against them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    [DataContract]
    public class AppletTypeConfig
    {
        /// <summary>
        /// Global id of the card reader applet type, checked by IsSupportedCardReader.
        /// </summary>
        public const string CardReaderAppletId = "F6ACEBDC-8613-4B31-ACFF-E77B555F120A";

        [DataMember]
        public List<string> SupportedApplets { get; set; }

        /// <summary>
        /// Starts with an empty list, so no applet type is supported, the card reader included.
        /// </summary>
        public static AppletTypeConfig DefaultConfig()
        {
            return new AppletTypeConfig()
            {
                SupportedApplets = new List<string>(),
            };
        }

        public bool IsSupportedAppletType(string globalId)
        {
            // Exact, case-sensitive string match against the stored ids.
            return SupportedApplets.Contains(globalId);
        }

        public bool IsSupportedCardReader()
        {
            return IsSupportedAppletType(CardReaderAppletId);
        }

        public ProfileMetadata[] GetSupportedProfileMetadata(AppletType[] appletTypes, ProfileMetadata[] metadatas)
        {
            List<ProfileMetadata> supportedProfileMetadatas = new List<ProfileMetadata>();
            foreach (ProfileMetadata metadata in metadatas)
            {
                // Metadata whose code starts with TOKEN_INIT is kept only if no applet type uses
                // it as its init profile, or if the first such applet type is supported. All other
                // metadata is kept, and input order is preserved.
                if (metadata.Code.StartsWith("TOKEN_INIT"))
                {
                    AppletType at = appletTypes.Where(t => t.InitProfileMetadataId == metadata.Id).FirstOrDefault();
                    if (at == null || IsSupportedAppletType(at.GlobalId))
                    {
                        supportedProfileMetadatas.Add(metadata);
                    }
                }
                else
                {
                    supportedProfileMetadatas.Add(metadata);
                }
            }
            return supportedProfileMetadatas.ToArray();
        }
    }
}
