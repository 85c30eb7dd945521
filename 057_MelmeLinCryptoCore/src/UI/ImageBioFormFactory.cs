/*
 * Produces fingerprint forms through the image variant of the adapter factory, which is built from
 * a folder path. It adds per-finger enrollment and lookups of the image file path for a finger.
 */
using MelmeLin.CryptoCore.UI;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;
using CAPIAdapter = MelmeLin.CAPI.Adapter.UI;
namespace MelmeLin.CryptoCore.UI
{
    public class ImageBioFormFactory : BioFormFactory
    {
        public ImageBioFormFactory(ITokenService tokenService, string folderPath)
        {
            // Both constructors chain to the internal base constructor and store an adapter
            // ImageBioFormFactory, which is what the as casts below rely on.
            internalFactory = new CAPIAdapter.ImageBioFormFactory(tokenService, folderPath);
        }

        public ImageBioFormFactory(ITokenService tokenService, FingerPrintsSettings settings, string folderPath)
        {
            internalFactory = new CAPIAdapter.ImageBioFormFactory(tokenService, folderPath);
        }

        /// <summary>
        /// Unlike the base class, passes fingerNumber through to the adapter's enrollment form.
        /// </summary>
        public override FingerPrintsEnrollForm CreateEnrollForm(int fingerNumber)
        {
            return new FingerPrintsEnrollForm(internalFactory.CreateEnrollForm(fingerNumber));
        }

        public string GetFingerPrintImagePath(int fingerNumber)
        {
            // If internalFactory held any other adapter type, the as cast would yield null and
            // this call would throw a NullReferenceException.
            return (internalFactory as CAPIAdapter.ImageBioFormFactory).GetFingerPrintImagePath(fingerNumber);
        }
        public string GetFingerPrintImagePath(EFinger finger)
        {
            return (internalFactory as CAPIAdapter.ImageBioFormFactory).GetFingerPrintImagePath(finger);
        }
    }
}
