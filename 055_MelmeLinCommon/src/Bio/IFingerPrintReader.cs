namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Устройство для сканирования отпечатков пальцев
    /// </summary>
    public interface IFingerPrintReader
    {
        /// <summary>
        /// Событие чтения отпечатка
        /// </summary>
        event ImagePreviewEvent OnImagePreview;

        /// <summary>
        /// Попытка получения идентификатора за указанный промежуток времени
        /// </summary>
        /// <param name="timeout">промежуток времени</param>
        IBioIdentifier CaptureIdentifier(int timeout, int requireQuality);

        /// <summary>
        /// Ожидает, чтобы сканер было очищен за указанный промежуток времени
        /// </summary>
        /// <param name="timeout">промежуток времени</param>
        bool WaitLeaveFinger(int timeout, int requireQuality);

        /// <summary>
        /// Остановка процесса считывания
        /// </summary>
        void StopCapture();
    }

}
