/*
 * Declares fingerprint capture and templates. IBiometricProvider lists IFPReader devices, and a
 * reader captures an IFingerImage within a timeout and a required quality. FPImageAcquire handlers
 * receive an image with its presence, condition and quality. An image yields either a match
 * template, built from public finger data, or an enroll template for a finger at an enumFarLevel.
 */
namespace Aladdin.CAPI
{
    public interface IBioTicket
    {
        string GetEncodedTicket(string optionalPin);
    }

    public interface IBiometricProvider
    {
        IFPReader[] EnumAvailableReaders();
    }

    public interface IFPReader
    {
        event ImageReceiveEvent FPImageAcquire;
        IFingerImage CaptureFingerPrintImage(int captureTimeout, int requireQuality);
        void StopCapture();
    }

    public interface IFinger
    {
        int FingerIndex();
    }

    public interface IFingerData
    {
        byte[] GetData();
        int FingerIndex();
    }

    public interface IFingerEnrollTemplate
    {
        bool Validate(IFingerImage validationImage);
        byte[] GetReferenceData();
        byte[] GetPublicData();
        int FingerIndex();
    }

    public interface IFingerImage
    {
        object GetImage();
        byte[] GetBitmap();
        IFingerMatchTemplate CreateMatchTemplate(IFingerData publicData);
        IFingerEnrollTemplate CreateEnrollTemplate(IFinger finger, enumFarLevel rate);
    }

    public interface IFingerMatchTemplate
    {
        byte[] GetData();
        int FingerIndex();
    }
}
