/*
 * Declares the contract for an APDU applet: setup, selection and an existence check, plus eight
 * properties that each return one group of operations.
 */
#pragma warning disable CS1591

namespace Aladdin.CAPI.SCard.Apdu
{
    public interface IApduApplet
    {
        void Init();
        void SelectApplet();
        bool CheckIfExist();
        IApduBio BioApp { get; }
        IApduCrypto CryptoApp { get; }
        IApduFileSystem FileSystemApp { get; }
        IApduInfo InfoApp { get; }
        IApduLabel LabelApp { get; }
        IApduLicense LicenseApp { get; }
        IApduPack PackApp { get; }
        IApduPin PinApp { get; }
    }
}
