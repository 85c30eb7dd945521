/*
 * Holds the numeric codes used by the interfaces: authenticator kinds, token interfaces,
 * environment issues, token features, locking needs, file and info kinds, token types and
 * fingerprint settings. Every member has an explicit value, so a stored or exchanged integer keeps
 * its meaning only while these numbers stay unchanged.
 */
using System;

namespace Aladdin.CAPI
{
    public enum AppletFormatParamType
    {
        String = 0,
        Int = 1,
        Byte = 2,
        Boolean = 3,
        CKDate = 4
    }

    public enum AutheticatorTypeEnum
    {
        UserPin = 0,
        AdminPin = 1,
        PUK = 2,
        DigitalSignPin = 3,
        Bio = 4,
        ChallengeResponse = 5,
        EXTENDED_SECURITY_PIN = 6,
        SECURITYPHRASE = 7,
        FIPS_USER_PIN = 8,
        ValidatorPin = 9,
        Logon = 10,
        SecretCode = 11
    }

    public enum EnumTokenInterfaces
    {
        CryptoAPI = 0,
        Pkcs11 = 1,
        PCSC = 2
    }

    public enum EnviromentIssueType
    {
        GenericFailure = 0,
        PKCS11LoadFailed = 1,
        CSPMissing = 2
    }

    /// <summary>
    /// Starts at 1, so default(FeatureTypeEnum), which is 0, names no member.
    /// </summary>
    public enum FeatureTypeEnum
    {
        SfProgramVersion = 1,
        SfPubCdRomSize = 2,
        SfPubDriveSize = 3,
        SfPrivCdRomSize = 4,
        SfPrivDriveSize = 5,
        SfTokenType = 6,
        SfJournalNsdSize = 7,
        SfJournalSecEventsSize = 8,
        SfJournalServiceOperationsSize = 9,
        SfTotalFlashMemorySize = 10,
        SfUsbConnectionCount = 11,
        SfTotalActivityTime = 12,
        SfNotUnmountPrivDriveApduCnt = 13,
        SfJournalEnabled = 14
    }

    /// <summary>
    /// Returned by the LockRequired properties of the applet provider and of the token identity,
    /// verifier and unique-data interfaces.
    /// </summary>
    public enum LockRequierdEnum
    {
        needLock = 0,
        notUsed = 1,
        bioOnly = 2
    }

    public enum TFileType
    {
        dir = 0,
        @file = 1
    }

    public enum TInfoType
    {
        hardware = 0,
        software = 1
    }

    /// <summary>
    /// Values jump from 11 to 14, so casting 12 or 13 gives a TokenType with no name.
    /// </summary>
    public enum TokenType
    {
        Unknown = 0,
        CardOS = 1,
        JavaToken = 2,
        Virtual = 3,
        Other = 4,
        RuTokenS = 5,
        RuTokenECP = 6,
        RuTokenLITE = 7,
        RuTokenWEB = 8,
        RuTokenPINPAD = 9,
        RuTokenECPDUAL = 10,
        RuTokenKAZTOKEN = 11,
        DORSARIO = 14,
        ESMARTGOST = 15
    }

    public enum enumAuthType
    {
        AuthTypeUnknown = 0,
        AuthTypePIN = 1,
        AuthTypeBIO = 2,
        AuthTypeBIOorPIN = 3,
        AuthTypeBIOandPIN = 4
    }

    /// <summary>
    /// The numeric value rises from 0 to 4 as the number in the member name falls, so integer
    /// comparisons between levels follow that order.
    /// </summary>
    public enum enumFarLevel
    {
        Far1000000 = 0,
        Far100000 = 1,
        Far10000 = 2,
        Far1000 = 3,
        Far100 = 4
    }

    public enum enumImageCondition
    {
        Ok = 0,
        TooWet = 1,
        TooDry = 2,
        TooSmall = 3,
        BadFinger = 4,
        Unknown = 5
    }

    public enum enumImagePresence
    {
        Present = 0,
        Absent = 1
    }
}
