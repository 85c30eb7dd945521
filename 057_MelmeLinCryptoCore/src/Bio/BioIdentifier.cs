using System.Drawing;
using Aladdin.CAPI;
using Aladdin.CAPI.Biometric.Obmelor;
using MelmeLin.Common.Bio;
using SYRERIX.Common;

// ReSharper disable once CheckNamespace
namespace MelmeLin.CryptoCore.Bio
{
    /// <summary>
    /// Интерфейс для доступа к данным одного отпечатка пальца
    /// </summary>
    internal class BioIdentifier : IBioIdentifier
    {
        /// <summary>
        /// Отпечаток
        /// </summary>
        private readonly IFingerImage m_FingerImage;


        /// <summary>
        /// Создает <see cref="BioIdentifier"/>
        /// </summary>
        /// <param name="fingerImage">
        /// Отпечаток
        /// </param>
        public BioIdentifier(IFingerImage fingerImage)
        {
            // Takes the finger image as given; a null image is rejected up front.
            Helpers.CheckNull(fingerImage, "fingerImage");
            m_FingerImage = fingerImage;
        }


        /// <summary>
        /// Создает <see cref="BioIdentifier"/>
        /// </summary>
        /// <param name="bitmap">
        /// Битмап
        /// </param>
        public BioIdentifier(byte[] bitmap)
        {
            Helpers.CheckNull(bitmap, "bitmap");
            // Builds the image from raw bitmap bytes; a null array is rejected first, and invalid
            // content is handled by the factory.
            m_FingerImage = FingerImageFactory.Create(bitmap);
        }


        /// <summary>
        /// Изображение отпечатка
        /// </summary>
        public Image Image
        {
            get
            {
                // Explicit cast to Image; it throws InvalidCastException if GetImage returns any
                // other type.
                return (Image)m_FingerImage.GetImage();
            }
        }


        /// <summary>
        /// Данные отпечатка
        /// </summary>
        public byte[] Bitmap
        {
            get
            {
                return m_FingerImage.GetBitmap();
            }
        }


        /// <summary>
        /// Внутренний отпечаток
        /// </summary>
        internal IFingerImage FingerImage
        {
            get
            {
                return m_FingerImage;
            }
        }
    }
}
