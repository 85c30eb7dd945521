/*
 * Wraps one fingerprint image held by the matching library and derives everything else from it. A
 * static helper turns a raw 8-bit image from the native capture API into a BMP stream and imports
 * it as a library image. The instance exposes that image as a .NET image or as BMP bytes, and
 * builds verification or enrollment templates from it. The library handle passed in is shared with
 * the enrollment templates this class creates. Each failure is logged and rethrown as a conversion
 * or template-creation exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Aladdin.CAPI.Biometric.Obmelor.BSAPI;
using static Aladdin.CAPI.Biometric.Obmelor.BSAPI.DLL;
using log4net;
using Aladdin.Logging;
using PreciseBiometrics.BMFH;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    /// <summary>
    /// Реализация образа отпечатка пальца.
    /// </summary>
    internal class ObmelorFingerImage : IFingerImage
    {
        /// <summary>
        /// Журнал для сохранения отладочной информации.
        /// </summary>
        private log4net.ILog _log;

        /// <summary>
        /// Изображение отпечатка.
        /// </summary>
        private BM_Image _img;

        /// <summary>
        /// Описатель библиотеки.
        /// </summary>
        private BioMatch _bio; 

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="bio">Библиотека.</param>
        /// <param name="img">Образ отпечатка.</param>
        [PublicAspect]
        public ObmelorFingerImage(BioMatch bio, BM_Image img)
        {
            _log = LogManager.GetLogger("BioLogging");

            _bio = bio;
            _img = img;
        }

        /// <summary>
        /// Конвертирует данные в заданном формате в структуру.
        /// </summary>
        /// <param name="bio">Библиотека</param>
        /// <param name="hdrFPImage">Заголовок.</param>
        /// <param name="valFPImage">Тело.</param>
        /// <returns>Структура.</returns>
        [PublicAspect]
        public static BM_Image ConvertToBMImage(BioMatch bio, ABS_IMAGE_HEADER hdrFPImage, byte[] valFPImage)
        {
            // Builds an in-memory 8-bit grayscale BMP from a file header, an info header, a
            // 256-entry palette and the pixel rows, then hands the bytes to the library's bitmap
            // import. valFPImage is expected to hold at least Width*Height bytes, one byte per
            // pixel, stored top row first.
            using (MemoryStream ms = new MemoryStream())
            {
                // формируем заголовок BMP изображения
                BITMAPFILEHEADER fileHeader = new BITMAPFILEHEADER();
                // This is the standard BMP type marker.
                fileHeader.bfType = 0x4D42;
                // Total file size is the pixel-data offset plus the raw data length, so a 200x300
                // image adds 60000 bytes to the header and palette size.
                fileHeader.bfSize = (uint)(
                    Marshal.SizeOf(typeof(BITMAPFILEHEADER)) +
                    Marshal.SizeOf(typeof(BITMAPINFOHEADER)) +
                    Marshal.SizeOf(typeof(RGBQUAD)) * 256 +
                    valFPImage.Length);
                // Pixel data starts right after both headers and the 256 palette entries.
                fileHeader.bfOffBits =
                    (uint)(Marshal.SizeOf(typeof(BITMAPFILEHEADER)) +
                    Marshal.SizeOf(typeof(BITMAPINFOHEADER)) +
                    Marshal.SizeOf(typeof(RGBQUAD)) * 256);
                DLL.WriteBinary(ms, fileHeader);

                // формируем информацию об изображении
                BITMAPINFOHEADER infoHeader = new BITMAPINFOHEADER();
                infoHeader.biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER));
                infoHeader.biWidth = (int)hdrFPImage.Width;
                // A positive height marks the bitmap as bottom-up, which is why rows are reversed
                // below.
                infoHeader.biHeight = (int)hdrFPImage.Height;
                infoHeader.biPlanes = 1;
                // Each pixel is one byte indexing the palette, matching the one byte per sample in
                // the raw buffer.
                infoHeader.biBitCount = 8;
                infoHeader.biXPelsPerMeter = 20000;
                infoHeader.biYPelsPerMeter = 20000;
                infoHeader.biClrUsed = 256;
                infoHeader.biClrImportant = 256;
                DLL.WriteBinary(ms, infoHeader);

                // формируем таблицу цветов
                for (int i = 0; i < 256; i++)
                {
                    // Palette entry i is gray level i, so each raw byte value shows as the same
                    // intensity.
                    RGBQUAD quad = new RGBQUAD();
                    quad.rgbBlue = (byte)i;
                    quad.rgbGreen = (byte)i;
                    quad.rgbRed = (byte)i;
                    quad.rgbReserved = (byte)(i + 1);
                    DLL.WriteBinary(ms, quad);
                }

                // перекладываем картинку в обратном порядке
                for (int y = 0; y < hdrFPImage.Height; y++)
                {
                    // Row y is read from the end of the buffer. With Width 3, Height 2 and 6
                    // bytes, y=0 copies offset 3 (the last source row) and y=1 copies offset 0,
                    // which gives the bottom-up order BMP expects.
                    ms.Write(valFPImage, valFPImage.Length - (int)hdrFPImage.Width * (y + 1), (int)hdrFPImage.Width);
                }

                // создаем картинку
                BM_Image img;
                // The library imports the assembled stream to produce the BM_Image returned to the
                // caller.
                bio.ImportImageFromBitmap(ms.ToArray(), out img);
                
                return img;
            }
        }
        
        /// <summary>
        /// Возвращает данные изображения в виде .net-картинки.
        /// </summary>
        /// <returns>.net-картинка.</returns>
        [PublicAspect]
        object IFingerImage.GetImage()
        {
            try
            {
                // Conversion errors from the library are logged and rewrapped as
                // BioImageConvertExcepton.
                return _img.ToImage();
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("failed to convert BiomatchFlex image to .net image: {0}", ex.Message);
                throw new BioImageConvertExcepton(ex);
            }
        }
        
        /// <summary>
        /// Возвращает данные изображения в виде BMP.
        /// </summary>
        /// <returns>Бинарные данные.</returns>
        [PublicAspect]
        byte[] IFingerImage.GetBitmap()
        {
            try
            {
                byte[] bitmap;

                // The library encodes the held image as BMP into a new array.
                _bio.ExportImageToBitmap(_img, out bitmap);

                return bitmap;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("failed to convert BiomatchFlex image to binary: {0}", ex.Message);
                throw new BioImageConvertExcepton(ex);
            }
        }

        /// <summary>
        /// Создает шаблон для верификации по заданному публичному отпечатку и образу.
        /// </summary>
        /// <param name="publicData">Публичный отпечаток пальца.</param>
        /// <returns>Шаблон.</returns>
        [PublicAspect]
        IFingerMatchTemplate IFingerImage.CreateMatchTemplate(IFingerData publicData)
        {
            try
            {
                BMFH_Template result;

                // The public data is turned into a header template, and the verification template
                // is built against it.
                BMFH_Template header = BMFH_Template.BMFH_CreateBiometricHeaderTemplate(publicData.GetData());

                BM_ReturnCode code = _bio.CreateVerificationTemplateFromImage(_img, header, out result);
                _log.DebugFormat("Template created. Result: {0}", code.ToString());
                // A non-success code throws here, and the catch below rewraps it. Callers
                // therefore receive BioVerifyTemplateCreateExcepton with the conversion exception
                // inside.
                if (code != BM_ReturnCode.BMFH_SUCCESS)
                {
                    throw new BioImageConvertExcepton(null);
                }

                // The finger index comes from the public data, not from this image.
                return new ObmelorMatchTemplate(result, publicData.FingerIndex());
            }
            catch (Exception ex)
            {
                _log.Error("Failed to capture match fingerprint template");
                throw new BioVerifyTemplateCreateExcepton(ex);
            }
        }

        /// <summary>
        /// Генерирует шаблон для регистрации заданного отпечатка.
        /// </summary>
        /// <param name="rate">Уровень FAR.</param>
        /// <returns>Шаблон для регистрации.</returns>
        [PublicAspect]
        IFingerEnrollTemplate IFingerImage.CreateEnrollTemplate(IFinger finger, enumFarLevel rate)
        {
            BMFH_Template result;
            try
            {
                // The FAR level is mapped to the library's own enum before the enrollment template
                // is created.
                BM_ReturnCode code = _bio.CreateEnrolTemplateFromImage(_img, EnumsConverter.Convert(rate), out result);

                _log.DebugFormat("Template created. Result: {0}", code.ToString());
                if (code != BM_ReturnCode.BMFH_SUCCESS)
                {
                    // As in CreateMatchTemplate, this throw is caught below and surfaces as
                    // BioEnrollTemplateCreateExcepton.
                    throw new BioImageConvertExcepton(null);
                }

                // The enrollment template keeps the shared library handle and the index of the
                // given finger.
                return new ObmelorEnrollTemplate(_bio, result, finger.FingerIndex());
            }
            catch(Exception ex)
            {
                _log.Error("Failed to capture enroll fingerprint template");
                throw new BioEnrollTemplateCreateExcepton(ex);
            }
        }
    }
}
