/*
 * Wraps a token feature reported by the Aladdin CAPI library as this adapter's ITokenFeature, or
 * holds one built directly from given values. The converting constructor translates the feature id
 * through a one-to-one enum mapping and copies the display name. Only the token-type feature also
 * has its value translated into the local SfTokenTypeEnum, with FeatureType changed to match,
 * while every other feature keeps its library type and value unchanged. Properties are set only in
 * the constructors, so an instance does not change after construction.
 */
using Aladdin.CAPI.SCard.PKCS11;
using System;

namespace MelmeLin.CAPI.Adapter
{
    internal class AdapterTokenFeature : ITokenFeature
    {
        /// <summary>
        /// Stores the given values as they are, with no mapping or validation.
        /// </summary>
        public AdapterTokenFeature(FeatureTypeEnum id, String displayName, Type featureType, Object value)
        {
            Id = id;
            DisplayName = displayName;
            FeatureType = featureType;
            Value = value;
        }

        /// <summary>
        /// Maps each of the fourteen library feature ids to the local member of the same name; any
        /// other value throws ArgumentException, which makes the converting constructor fail for
        /// features the adapter does not know.
        /// </summary>
        private FeatureTypeEnum ToFeatureTypeEnum(Aladdin.CAPI.FeatureTypeEnum value)
        {
            switch (value)
            {
                case Aladdin.CAPI.FeatureTypeEnum.SfJournalNsdSize:
                    return FeatureTypeEnum.SfJournalNsdSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfJournalSecEventsSize:
                    return FeatureTypeEnum.SfJournalSecEventsSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfJournalServiceOperationsSize:
                    return FeatureTypeEnum.SfJournalServiceOperationsSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfPrivCdRomSize:
                    return FeatureTypeEnum.SfPrivCdRomSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfPrivDriveSize:
                    return FeatureTypeEnum.SfPrivDriveSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfProgramVersion:
                    return FeatureTypeEnum.SfProgramVersion;
                case Aladdin.CAPI.FeatureTypeEnum.SfPubCdRomSize:
                    return FeatureTypeEnum.SfPubCdRomSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfPubDriveSize:
                    return FeatureTypeEnum.SfPubDriveSize;
                case Aladdin.CAPI.FeatureTypeEnum.SfTokenType:
                    return FeatureTypeEnum.SfTokenType;
                case Aladdin.CAPI.FeatureTypeEnum.SfTotalFlashMemorySize:
                    return FeatureTypeEnum.SfTotalFlashMemorySize;
                case Aladdin.CAPI.FeatureTypeEnum.SfUsbConnectionCount:
                    return FeatureTypeEnum.SfUsbConnectionCount;
                case Aladdin.CAPI.FeatureTypeEnum.SfTotalActivityTime:
                    return FeatureTypeEnum.SfTotalActivityTime;
                case Aladdin.CAPI.FeatureTypeEnum.SfNotUnmountPrivDriveApduCnt:
                    return FeatureTypeEnum.SfNotUnmountPrivDriveApduCnt;
                case Aladdin.CAPI.FeatureTypeEnum.SfJournalEnabled:
                    return FeatureTypeEnum.SfJournalEnabled;
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// Translates the three token-type states by name; an unlisted value throws
        /// ArgumentException.
        /// </summary>
        private SfTokenTypeEnum ToSfTokenTypeEnum(Aladdin.CAPI.SCard.PKCS11.SfTokenTypeEnum value)
        {
            switch (value)
            {
                case Aladdin.CAPI.SCard.PKCS11.SfTokenTypeEnum.NotInitialized:
                    return SfTokenTypeEnum.NotInitialized;
                case Aladdin.CAPI.SCard.PKCS11.SfTokenTypeEnum.SO:
                    return SfTokenTypeEnum.SO;
                case Aladdin.CAPI.SCard.PKCS11.SfTokenTypeEnum.User:
                    return SfTokenTypeEnum.User;
                default: throw new ArgumentException();
            }
        }

        public AdapterTokenFeature(Aladdin.CAPI.ITokenFeature feature)
        {
            Id = ToFeatureTypeEnum(feature.Id);
            DisplayName = feature.DisplayName;
            // The token-type value is a library enum, so it is replaced by the local one and
            // FeatureType is changed with it, keeping the reported type consistent with the stored
            // value.
            if (Id == FeatureTypeEnum.SfTokenType)
            {
                FeatureType = typeof(SfTokenTypeEnum);
                Value = ToSfTokenTypeEnum((Aladdin.CAPI.SCard.PKCS11.SfTokenTypeEnum)feature.Value);
            }
            else
            {
                FeatureType = feature.FeatureType;
                Value = feature.Value;
            }
        }

        public FeatureTypeEnum Id { get; private set; }
        public string DisplayName { get; private set; }
        public Type FeatureType { get; private set; }        
        public Object Value { get; private set; }
    }
}
