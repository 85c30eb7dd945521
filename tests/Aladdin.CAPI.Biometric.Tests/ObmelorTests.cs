using System.Drawing;
using Aladdin.CAPI.Biometric.Obmelor;
using Aladdin.CAPI.Environment;
using PreciseBiometrics.BMFH;
using Xunit;
using static Aladdin.CAPI.Biometric.Obmelor.BSAPI.DLL;

namespace Aladdin.CAPI.Biometric.Tests
{
    public class ObmelorTests
    {
        // Env.TAL.config names the plug-in; the reader SDK here is the stand-in with no reader attached
        [Fact]
        public void EnvironmentFindsNoReader()
        {
            Assert.Empty(TALEnvironment.Instance.BiometricServices.EnumAvailableReaders());
        }

        // a raw 8-bit image (rows top down) becomes a grey 8-bit BMP with its rows bottom up
        [Fact]
        public void RawImageBecomesBitmap()
        {
            byte[] raw = { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110 };
            ABS_IMAGE_HEADER header = new ABS_IMAGE_HEADER { Width = 4, Height = 3 };

            BioMatch bio = new BioMatch();
            IFingerImage image = new ObmelorFingerImage(bio, ObmelorFingerImage.ConvertToBMImage(bio, header, raw));

            byte[] bmp = image.GetBitmap();
            Assert.Equal(14 + 40 + 4 * 256 + raw.Length, bmp.Length);
            Assert.Equal(new byte[] { 80, 90, 100, 110 }, new[] { bmp[1078], bmp[1079], bmp[1080], bmp[1081] });

            using (Bitmap bitmap = (Bitmap)image.GetImage())
            {
                Assert.Equal(new Size(4, 3), bitmap.Size);
                for (int y = 0; y < 3; y++)
                    for (int x = 0; x < 4; x++)
                        Assert.Equal(Color.FromArgb(raw[y * 4 + x], raw[y * 4 + x], raw[y * 4 + x]).ToArgb(), bitmap.GetPixel(x, y).ToArgb());
            }
        }
    }
}
