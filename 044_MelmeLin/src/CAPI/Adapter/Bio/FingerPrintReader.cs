/*
 * Adapts a native fingerprint reader. CaptureIdentifier attaches a preview handler and wraps the
 * captured image in a BioIdentifier, and the handler forwards each acquired frame to
 * OnImagePreview as a System.Drawing.Image. StopCapture detaches the handler and stops the native
 * capture. WaitLeaveFinger captures repeatedly to tell whether the sensor releases the finger.
 */
using System;
using System.Drawing;
using Aladdin.CAPI;
using MelmeLin.Common.Bio;
using SYRERIX.Common;


namespace MelmeLin.CAPI.Adapter.Bio
{
    internal class FingerPrintReader : IFingerPrintReader
    {
        private readonly IFPReader m_NativeReader;

        public event ImagePreviewEvent OnImagePreview;

        public FingerPrintReader(IFPReader fpReader)
        {
            Helpers.CheckNull(fpReader, "fpReader");
            m_NativeReader = fpReader;
        }

        public IBioIdentifier CaptureIdentifier(int timeout, int requireQuality)
        {
            // The preview handler stays attached after the capture returns, until StopCapture
            // removes it.
            m_NativeReader.FPImageAcquire +=  m_NativeReader_FPImageAcquire;
            return new BioIdentifier(m_NativeReader.CaptureFingerPrintImage(timeout, requireQuality));
        }

        void m_NativeReader_FPImageAcquire(IFingerImage img, enumImagePresence present, enumImageCondition condition, int quality)
        { 
            if (OnImagePreview != null)
            {
                var image  = (Image)img.GetImage();
                OnImagePreview(image);
            }
        }
        public void StopCapture()
        {
            m_NativeReader.FPImageAcquire -= m_NativeReader_FPImageAcquire;
            m_NativeReader.StopCapture();
        }

        /// <summary>
        /// Отпускает ли сенсор палец
        /// </summary>
        /// <param name="timeout">Таймаут, если приравнять к 0, будет использоваться дефолтное значение</param>
        /// <param name="requireQuality">Требуемое для принятия изображения качество</param>
        /// <returns></returns>
        public bool WaitLeaveFinger(int timeout, int requireQuality)
        {
            // A timeout under 1000 ms, including 0, becomes a 1000 ms window polled in 500 ms
            // captures. A larger timeout keeps its own window but captures in 1000 ms steps, so
            // 5000 gives a 5000 ms window with 1000 ms captures.
            var _fullTimeout = timeout < 1000 ? 1000 : timeout;         
            var _capureTimeout = timeout < 1000 ? _fullTimeout / 2 : 1000;
            var _startTime = DateTime.Now;
            try
            {
                while ((DateTime.Now - _startTime).TotalMilliseconds <= _fullTimeout)
                {
                    m_NativeReader.CaptureFingerPrintImage(_capureTimeout, requireQuality);
                    // The clock restarts after every successful capture, so the loop ends with
                    // false only if one capture call itself takes longer than the window. A
                    // BioImageCaptureException ends it with true, and other exceptions propagate.
                    _startTime = DateTime.Now;
                }

                return false;
            }
            catch (Aladdin.CAPI.Biometric.Obmelor.BioImageCaptureException)
            {
                return true;
            }
        }

        public override string ToString()
        {
            return m_NativeReader.ToString();
        }
    } // class FingerPrintReader
}
