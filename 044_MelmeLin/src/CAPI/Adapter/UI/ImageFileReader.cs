/*
 * Stands in for a fingerprint scanner by turning the image file chosen for the selected finger
 * into a biometric identifier. SelectFinger asks the owning ImageBioFormFactory for the path.
 * CaptureIdentifier reads that file once, caches the identifier by path, raises OnImagePreview
 * with its image and returns it. Its timeout and quality arguments are ignored, and the
 * per-instance lock orders selection against capture.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Aladdin.CAPI;
using Aladdin.CAPI.Biometric.Obmelor;
using MelmeLin.CAPI.Adapter.Bio;
using MelmeLin.Common.Bio;

namespace MelmeLin.CAPI.Adapter.UI
{
    public class ImageFileReader:IFingerPrintReader, ISelectFingerBehavior
    {
        private string _imageFilePath;
        /// <summary>
        /// Static, so an identifier built from one path is reused by every reader for the life of
        /// the process.
        /// </summary>
        private static Dictionary<string, BioIdentifier> CacheIdentifiers = new Dictionary<string, BioIdentifier>();
        private readonly ImageBioFormFactory _factory;
        private readonly object _syncObject = new object();

        public ImageFileReader(ImageBioFormFactory factory)
        {
            _factory = factory;
        }

        public event ImagePreviewEvent OnImagePreview;

        public IBioIdentifier CaptureIdentifier(int timeout, int requireQuality)
        {
            lock (_syncObject)
            {
                // Null until SelectFinger has set a path.
                if (string.IsNullOrWhiteSpace(_imageFilePath))
                    return null;
                if (!CacheIdentifiers.ContainsKey(_imageFilePath))
                {
                    IFingerImage image = FingerImageFactory.Create(File.ReadAllBytes(_imageFilePath));
                    CacheIdentifiers.Add(_imageFilePath, new BioIdentifier(image));
                }

                var identifier = CacheIdentifiers[_imageFilePath];

                if (OnImagePreview != null)
                    OnImagePreview(identifier.Image);
                

                return identifier;
                
            }
        }


        /// <summary>
        /// No physical finger is involved, so it reports success at once.
        /// </summary>
        public bool WaitLeaveFinger(int timeout, int requireQuality)
        {
            return true;
        }

        public void StopCapture()
        {
            // Holds nothing but the lock, so it returns once any capture running on this instance
            // has finished.
            lock (_syncObject)
            {
            }
        }

        public void SelectFinger(int fingerNumber)
        {
            lock(_syncObject)
            _imageFilePath = _factory.GetFingerPrintImagePath(fingerNumber);
        }
        public void SelectFinger(EFinger finger)
        {
            lock(_syncObject)
            _imageFilePath = _factory.GetFingerPrintImagePath(finger);
        }
        public override string ToString()
        {
            return string.Format("Image file Reader");
        }
    }
}
