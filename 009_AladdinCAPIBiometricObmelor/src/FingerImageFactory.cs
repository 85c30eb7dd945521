/*
 * Builds finger images from raw 8-bpp bitmaps through one BioMatch created in the static
 * constructor and shared by every Create call and every returned image.
 */
using PreciseBiometrics.BMFH;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    public static class FingerImageFactory
    {
        private static BioMatch bio;

        static FingerImageFactory()
        {
            bio = new BioMatch();
        }

        public static IFingerImage Create(byte[] raw8bppBitmap)
        {
            BM_Image bmImage;
            bio.ImportImageFromBitmap(raw8bppBitmap, out bmImage);
            return new ObmelorFingerImage(bio, bmImage);
        }
    }
}
