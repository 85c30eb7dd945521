/*
 * Collects hardware and journal features of an SF token into an array of typed features. Read
 * opens a new JcModule, finds the SF slot for the session's reader and reads the extended info
 * once. It then turns memory figures, counters and the token type into features, in a fixed order.
 * Journal features are added only when the token supports the journal query. Memory sizes are
 * given in 512-byte blocks and converted to bytes, and a zero partition size is reported as null.
 */
using Aladdin.CAPI.SCard.PKCS11;
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.CAPI.SCard.SF.Localization;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.SCard.SF
{
    public class TokenFeatureReader : ITokenFeatureReader
    {
        /// <summary>
        /// 10 MiB that is subtracted from the total when the private drive size is worked out.
        /// </summary>
        private const uint m_MemOffcet = 10485760; //10 * 1024 * 1024 = 10 Mb memory offcet on token
        private const uint m_BlockSize = 512; //bytes per memory block on token
        /// <summary>
        /// PKCS#11 return code for an unsupported function; it is compared against the caller's
        /// exception to decide whether the journal features may be skipped.
        /// </summary>
        private const int CKR_FUNCTION_NOT_SUPPORTED = 0x00000054;

        public TokenFeatureReader(ITokenEnvironment env)
        {
        }

        /// <summary>
        /// Returns 14 features when the journal query works and 10 when the token reports it
        /// unsupported. Any other failure, from slot lookup or info reads, propagates to the
        /// caller.
        /// </summary>
        public ITokenFeature[] Read(IReaderSession readerSession)
        {
            JcModule module = new JcModule();
            List<ITokenFeature> features = new List<ITokenFeature>();

            uint slot = module.FindModelSlot(readerSession.Reader.Name, JcAppletEnum.modelSF);
            JC_F2_EXTENDED_INFO extInfo = module.SF.GetExtInfo(slot);
            features.Add(ReadProgramVersion(extInfo));
            features.Add(ReadPubCdRomSize(extInfo));
            features.Add(ReadPubDriveSize(extInfo));
            features.Add(ReadPrivCdRomSize(extInfo));
            features.Add(ReadPrivDriveSize(extInfo));
            features.Add(ReadTotalMemory(extInfo));
            features.Add(ReadTokenType(module, slot));
            // Either all four journal features are added or none. A failing GetJournalInfo leaves
            // the list untouched, and the features after the block are still appended.
            try
            {
                JC_F2_LOGGING_INFO logInfo = module.SF.GetJournalInfo(slot);
                features.Add(ReadJournalEnabled(logInfo));
                features.Add(ReadJournalNsdSize(logInfo));
                features.Add(ReadJournalSecEventsSize(logInfo));
                features.Add(ReadJournalServiceOperationsSize(logInfo));
            }
            catch (PKCS11Exception e)
            {
                // Only the unsupported-function code is ignored; every other PKCS#11 error is
                // rethrown.
                if (e.ErrorCode != CKR_FUNCTION_NOT_SUPPORTED)
                {
                    throw;
                }
            }
            features.Add(ReadUsbConnectionCount(extInfo));
            features.Add(ReadTotalActivityTime(extInfo));
            features.Add(ReadNotUnmountPrivDriveApduCnt(extInfo));
            return features.ToArray();
        }

        private ITokenFeature ReadUsbConnectionCount(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfUsbConnectionCount, Message.FEATURE_USB_CONNECTION_COUNT, typeof(uint), extInfo.USBConnectionCount);
        }

        private ITokenFeature ReadTotalActivityTime(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfTotalActivityTime, Message.FEATURE_TOTAL_ACTIVITY_TIME, typeof(uint), extInfo.TotalWorkTime);
        }

        private ITokenFeature ReadNotUnmountPrivDriveApduCnt(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfNotUnmountPrivDriveApduCnt, Message.FEATURE_NOT_UNMOUNT_PRIV_DRIVE_APDU_COUNT, typeof(uint), extInfo.APDUCancelCount);
        }

        private ITokenFeature ReadProgramVersion(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfProgramVersion, Message.FEATURE_PROGRAM_VERSION_NAME, typeof(uint), extInfo.Version);
        }

        private ITokenFeature ReadPubCdRomSize(JC_F2_EXTENDED_INFO extInfo)
        {
            // Size in bytes is blocks times 512, for example 2048 blocks gives 1,048,576 bytes. A
            // zero result becomes null through ValueIfNotNull.
            return new TokenFeature(FeatureTypeEnum.SfPubCdRomSize, Message.FEATURE_PUB_CD_ROM_SIZE_NAME, typeof(ulong), ValueIfNotNull(extInfo.PublicCDSize * m_BlockSize));
        }

        private ITokenFeature ReadPubDriveSize(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfPubDriveSize, Message.FEATURE_PUB_DRIVE_SIZE_NAME, typeof(ulong), ValueIfNotNull(extInfo.PublicRWSize * m_BlockSize));
        }

        private ITokenFeature ReadPrivCdRomSize(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfPrivCdRomSize, Message.FEATURE_PRIV_CD_ROM_SIZE_NAME, typeof(ulong), ValueIfNotNull(extInfo.PrivateCDSize * m_BlockSize));
        }

        private ITokenFeature ReadPrivDriveSize(JC_F2_EXTENDED_INFO extInfo)
        {
            // Private drive size is the total minus the three other partitions minus the 10 MiB
            // offset. For example, 100000 total blocks with a 20480-block public CD and no other
            // partitions gives 51,200,000 − 10,485,760 − 10,485,760 = 30,228,480 bytes. This value
            // is not passed through ValueIfNotNull.
            return new TokenFeature(FeatureTypeEnum.SfPrivDriveSize, Message.FEATURE_PRIV_DRIVE_SIZE_NAME, typeof(ulong), (extInfo.TotalMemory * m_BlockSize - extInfo.PublicCDSize * m_BlockSize - extInfo.PublicRWSize * m_BlockSize - extInfo.PrivateCDSize * m_BlockSize - m_MemOffcet));
        }

        private ITokenFeature ReadTotalMemory(JC_F2_EXTENDED_INFO extInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfTotalFlashMemorySize, Message.FEATURE_TOTAL_FLASH_SIZE_NAME, typeof(ulong), (extInfo.TotalMemory * m_BlockSize));
        }

        /// <summary>
        /// Maps the journal size setting to bytes: Min is 102,400, Medium 204,800, NotMax 921,600
        /// and Max 1,843,200. An unknown code throws ArgumentException, which Read does not catch.
        /// </summary>
        private ulong ConvertMaxSizeToSizeOfBytes(uint logInfoMaxSize)
        {
            switch (logInfoMaxSize)
            {
                case (uint)JcLogMaxSize.Min:
                    return 1024*100;
                case (uint)JcLogMaxSize.Medium:
                    return 1024 * 200;
                case (uint)JcLogMaxSize.NotMax:
                    return 1024 * 900;
                case (uint)JcLogMaxSize.Max:
                    return 1024 * 1800;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// True only when Enabled equals JcLogEnabled.Enabled exactly.
        /// </summary>
        private ITokenFeature ReadJournalEnabled(JC_F2_LOGGING_INFO logInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfJournalEnabled, Message.FEATURE_JOURNALS_ENABLED, typeof(ulong), logInfo.Enabled == (uint)JcLogEnabled.Enabled);
        }

        private ITokenFeature ReadJournalNsdSize(JC_F2_LOGGING_INFO logInfo)
        {
            // When journaling is disabled the size is null. The cast of null to object gives the
            // conditional a common type with the boxed ulong.
            return new TokenFeature(FeatureTypeEnum.SfJournalNsdSize, Message.FEATURE_JOURNAL_NSD_SIZE_NAME, typeof(ulong), logInfo.Enabled == (uint)JcLogEnabled.Enabled ? ConvertMaxSizeToSizeOfBytes(logInfo.NSDSettings.MaxSize) : (object)null);
        }

        private ITokenFeature ReadJournalSecEventsSize(JC_F2_LOGGING_INFO logInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfJournalSecEventsSize, Message.FEATURE_JOURNAL_SEC_EVENTS_SIZE_NAME, typeof(ulong), logInfo.Enabled == (uint)JcLogEnabled.Enabled ? ConvertMaxSizeToSizeOfBytes(logInfo.NSDSettings.MaxSize) : (object)null);
        }

        private ITokenFeature ReadJournalServiceOperationsSize(JC_F2_LOGGING_INFO logInfo)
        {
            return new TokenFeature(FeatureTypeEnum.SfJournalServiceOperationsSize, Message.FEATURE_JOURNAL_SERVICE_OPERATIONS_NAME, typeof(ulong), logInfo.Enabled == (uint)JcLogEnabled.Enabled ? ConvertMaxSizeToSizeOfBytes(logInfo.NSDSettings.MaxSize) : (object)null);
        }

        private ITokenFeature ReadTokenType(JcModule module, uint slot)
        {
            // Makes its own call to the module for the same slot, separate from the extended-info
            // snapshot.
            return new TokenFeature(FeatureTypeEnum.SfTokenType, Message.FEATURE_TOKEN_TYPE_NAME, typeof(SfTokenTypeEnum), module.SF.GetTokenType(slot));
        }

        /// <summary>
        /// Turns zero into null so an absent partition shows as no value; any other size is boxed
        /// as ulong.
        /// </summary>
        private object ValueIfNotNull(ulong val)
        {
            return (val == 0) ? null : (object)((ulong)val);
        }
    }
}
