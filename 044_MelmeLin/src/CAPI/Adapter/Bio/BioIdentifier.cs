using Aladdin.CAPI;
using MelmeLin.Common.Bio;
using SYRERIX.Common;

namespace MelmeLin.CAPI.Adapter.Bio
{
    /// <summary>
    /// Идентификатор отпечатка.
    /// </summary>
    class BioIdentifier : IBioIdentifier
    {
        readonly IFingerImage m_FingerImage;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="BioIdentifier"/>.
        /// </summary>
        /// <param name="fingerImage">Отпечаток пальца.</param>
        public BioIdentifier(IFingerImage fingerImage)
        {
            Helpers.CheckNull(fingerImage, "fingerImage");
            m_FingerImage = fingerImage;
        }

        /// <summary>
        /// Создание идентификатора отпечатка пальца из битмапа.
        /// </summary>
        /// <param name="bitmap"> Битмап. </param>
        public BioIdentifier(byte[] bitmap)
        {
            Helpers.CheckNull(bitmap, "bitmap");
            // The bitmap is checked for null here, but its format is interpreted by the factory.
            m_FingerImage = Aladdin.CAPI.Biometric.Obmelor.FingerImageFactory.Create(bitmap);
        }

        /// <summary>
        /// Возвращает изображение отпечатка пальца.
        /// </summary>
        public System.Drawing.Image Image
        {
            // Image and Bitmap are fetched from the wrapped finger image on every access.
            get { return (System.Drawing.Image)m_FingerImage.GetImage();  }
        }

        /// <summary>
        /// Возвращает битмап отпечатка.
        /// </summary>
        public byte[] Bitmap
        {
            get { return m_FingerImage.GetBitmap();  }
        }

        /// <summary>
        /// Возвращает изображение отпечатка пальца в пригодном для CAPI формате.
        /// </summary>
        internal IFingerImage FingerImage
        {
            get { return m_FingerImage;  }
        }
    }
}
