/*
 * Serves fingerprint images from a folder in place of a live scanner. The constructors load the
 * paths of files named thumbprint_N.bmp, sorted by the number N. CreateEnrollForm installs an
 * ImageFileReader bound to this factory as the only reader and, once the form is shown, selects
 * the requested finger and starts capture from a background task. The reader then asks the factory
 * for the path of the selected finger, by one-based number or by EFinger value.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MelmeLin.CAPI.Adapter.Bio;
using MelmeLin.CAPI.Adapter.Localization;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.UI
{
    public class ImageBioFormFactory : BioFormFactory
    {
        /// <summary>
        /// Null when the folder path was blank; otherwise the paths in order of their numeric
        /// suffix.
        /// </summary>
        private string[] _images;
        public ImageBioFormFactory(ITokenService tokenService, string folderPath)
            : base(tokenService)
        {
            _images = GetImages(folderPath);
        }
        public ImageBioFormFactory(ITokenService tokenService, FingerPrintsSettings settings, string folderPath)
            : base(tokenService, settings)
        {
            _images = GetImages(folderPath);
        }
        public override FingerPrintsEnrollForm CreateEnrollForm(int fingerNumber)
        {
            // Replaces the readers on the shared settings on every call, so each form gets a fresh
            // ImageFileReader.
            _settings.Readers = GetReaders();
            var enrollForm = new FingerPrintsEnrollForm(_service, _settings);

            enrollForm.Shown += (s, e) =>
            {
                var senderForm = s as IFingePrintsControlBehavior;
                if (senderForm != null)
                    Task.Factory.StartNew(() =>
                    {
                        // Runs inside a task, so SelectFinger and Start happen 200 ms after Shown
                        // and off the UI thread.
                        System.Threading.Thread.Sleep(200);
                        senderForm.SelectFinger(fingerNumber);
                        senderForm.Start();
                    });
            };
            return enrollForm;
        }
        private string[] GetImages(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
                return null;
            if (!Directory.Exists(folderPath))
                throw new DirectoryNotFoundException(string.Format(Messages.ImageBioFormFactory_DirectoryNotFound, folderPath));
            // The order is numeric, not textual: thumbprint_10, thumbprint_2 and thumbprint_1 come
            // out as 1, 2, 10. A suffix that is not an integer makes Convert.ToInt32 throw.
            return Directory
                .EnumerateFiles(folderPath, "thumbprint_*.bmp")
                .Select(f=>new { 
                        Path=f, 
                        FingerIndex = Convert.ToInt32(Path.GetFileNameWithoutExtension(f).Replace("thumbprint_","") )
                 })
                .OrderBy(s=>s.FingerIndex)
                .Select(s=>s.Path)
                .ToArray();
             }

        protected override IFingerPrintReader[] GetReaders()
        {

            var reader = new ImageFileReader(this);
            return new IFingerPrintReader[] { reader };
        }
        public string GetFingerPrintImagePath(int fingerNumber)
        {
            // The index is the position in the sorted list, not the suffix: fingerNumber 1 gives
            // the lowest-numbered file, and with files 1 and 3 present, fingerNumber 2 gives
            // thumbprint_3.
            return _images[fingerNumber-1];
        }
        public string GetFingerPrintImagePath(EFinger finger)
        {
            // The EFinger value is used directly as a zero-based index.
            return _images[(int)finger];
        }
    }
}
