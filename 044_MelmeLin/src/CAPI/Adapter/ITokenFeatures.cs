/*
 * Declares the identifiers of token feature values and the interface that describes one feature:
 * its identifier, display name, runtime Type and boxed Value, as returned through
 * IPhysicalTokenExt.TokenFeatures.
 */
using System;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;

namespace MelmeLin.CAPI.Adapter
{
    /// <summary>
    /// Identifiers run consecutively from 1 to 14 (0x01 to 0x0E) with no zero member, so
    /// default(FeatureTypeEnum) matches none of them.
    /// </summary>
    public enum FeatureTypeEnum
    {
        SfProgramVersion = 0x00000001,
        SfPubCdRomSize = 0x00000002,
        SfPubDriveSize = 0x00000003,
        SfPrivCdRomSize = 0x00000004,
        SfPrivDriveSize = 0x00000005,
        SfTokenType = 0x00000006,
        SfJournalNsdSize = 0x00000007,
        SfJournalSecEventsSize = 0x00000008,
        SfJournalServiceOperationsSize = 0x00000009,
        SfTotalFlashMemorySize = 0x0000000A,
        SfUsbConnectionCount = 0x0000000B,
        SfTotalActivityTime = 0x0000000C,
        SfNotUnmountPrivDriveApduCnt = 0x0000000D,
        SfJournalEnabled = 0x0000000E,
    }

    public enum SfTokenTypeEnum
    {
        NotInitialized = 0x00000001,
        SO = 0x00000002,
        User = 0x00000003
    }

    public interface ITokenFeature
    {
        FeatureTypeEnum Id { get; }
        string DisplayName { get; }
        Type FeatureType { get; }
        object Value { get; }
    }
}
