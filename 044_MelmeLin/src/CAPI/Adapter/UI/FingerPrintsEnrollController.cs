/*
 * Runs a fingerprint enrollment on a background thread. Start stores the finger and reader, hooks
 * image previews and launches Enroll. Enroll prompts the user through two captures, builds an
 * enroll template from the first and validates it against the second. Prompts go out through
 * OnProcessInfo and the outcome through OnTemplateDone. StopEvent is the shared cancellation flag:
 * Start resets it and Stop sets it. The worker checks it after each capture so that a run
 * cancelled during a capture can end without reporting.
 */
using System;
using System.Drawing;
using System.Threading;
using System.IO;
using log4net;
using MelmeLin.CAPI.Adapter.Localization;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using Messages = MelmeLin.CAPI.Adapter.Localization.Messages;

namespace MelmeLin.CAPI.Adapter.UI
{
    public class FingerPrintsEnrollController
    {
        private Thread _thread;

        protected ITokenService TokenService;
        protected FingerPrintsSettings Settings;
        protected IFingerPrintReader Reader;
        protected int SelectedFingerNumber;
        protected string SaveImagePath;

        /// <summary>
        /// Signaled means the run was cancelled. Stop also checks it so that it does not stop the
        /// reader twice.
        /// </summary>
        protected ManualResetEvent StopEvent = new ManualResetEvent(false);

        /// <summary>
        /// Handlers run on the enrollment thread. The int is SelectedFingerNumber as passed to
        /// Start. The template is null when scanning failed or did not validate.
        /// </summary>
        public event Action<int, IEnrollTemplate> OnTemplateDone;
        public event Action<string, bool> OnProcessInfo;
        public ImagePreviewEvent ImagePreview { get; set; }
        public Action ClearImage { get; set; }

        public FingerPrintsEnrollController(ITokenService tokenService, FingerPrintsSettings settings)
        {
            TokenService = tokenService;
            Settings = settings;
            SaveImagePath = settings.SaveImagePath;
        }

        #region " Interface "

        public void Start(int selectedFingerNumber, IFingerPrintReader reader)
        {
            Logger.DebugFormat("Start Enroll. SelectedFingerNumber: {0} Reader: {1}", selectedFingerNumber, (reader == null) ? "NULL" : reader.ToString());
            Logger.DebugFormat("Start Enroll. Settings: {0}", (Settings == null) ? "NULL" : Settings.ToString());
            SelectedFingerNumber = selectedFingerNumber;
            Reader = reader;
            // The preview handler is removed only in Stop, so each Start needs a matching Stop
            // before the reader is reused.
            Reader.OnImagePreview += _reader_OnImagePreview;
            // Reset before the thread starts, so that a Stop from an earlier run does not cancel
            // this one.
            StopEvent.Reset();

            _thread = new Thread(Enroll);
            _thread.Start();
        }

        private void _reader_OnImagePreview(Image image)
        {
            if (ImagePreview != null)
                ImagePreview.Invoke(image);
        }

        public void Stop()
        {
            try
            {
                // WaitOne(0) tests the flag without blocking.
                if (Reader != null && !StopEvent.WaitOne(0))
                {
                    Reader.OnImagePreview -= _reader_OnImagePreview;
                    Reader.StopCapture();
                }
                StopEvent.Set();
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region " Enroll "

        protected virtual void Enroll()
        {
            var templateDone = false;
            try
            {
                var result = ExecuteForReader();

                if (result == null)
                    throw new Exception(Messages.FingerPrintsEnrollController_EnrollFingerIsNull);

                // Item1 is the template built from the first capture and Item2 is the second
                // capture. Validation checks the template against it.
                var tmpTemplateValidateResult = result.Item1.Validate(result.Item2);
                FireProcessInfo(tmpTemplateValidateResult ? Messages.FingerPrintsEnrollController_TemplateIsReady : Messages.FingerPrintsEnrollController_TemplateIsInvalid_Rescan, !tmpTemplateValidateResult);
                // Set before the callback, so that a later exception from a handler or SaveToFile
                // is only logged and not reported as a failed scan.
                templateDone = true;
                FireTemplateDone(tmpTemplateValidateResult ? result.Item1 : null);

                if (tmpTemplateValidateResult && !String.IsNullOrWhiteSpace(SaveImagePath))
                    SaveToFile(result.Item1);
            }
            catch (Exception ex)
            {
                Logger.Debug("Enroll", ex);
                // As in ExecuteForReader, a capture ended by Stop may throw before Stop sets the
                // event, so it is given the same second before the failure is reported.
                if (!templateDone && !StopEvent.WaitOne(1000))
                {
                    FireProcessInfo(Messages.FingerPrintsEnrollController_TemplateIsInvalid_Rescan, true);
                    FireTemplateDone(null);
                }
            }
        }

        private Tuple<IEnrollTemplate, IBioIdentifier> ExecuteForReader()
        {
            // SelectedFingerNumber is one-based and EFinger is zero-based, so finger 1 maps to
            // enum value 0.
            var fingerNumber = (EFinger)(SelectedFingerNumber - 1);

            FireProcessInfo(GetInfoWithFingerTitle(Messages.FingerPrintsEnrollController_AttachFinger, fingerNumber));
            var tmpEnrollFinger = Reader.CaptureIdentifier(Settings.EnrollTimeout, Settings.ImageQuality);
            Reader.StopCapture();
            // Waits up to a second to see whether the capture ended through Stop. A run that was
            // not cancelled therefore pauses a full second after each capture.
            if (StopEvent.WaitOne(1000))
                return null;
            
            // RemoveImageOnScanResult
            if (ClearImage != null)
                ClearImage();

            FireProcessInfo(GetInfoWithFingerTitle(Messages.FingerPrintsEnrollController_LiftFinger, fingerNumber));
            Reader.WaitLeaveFinger(Settings.EnrollTimeout, Settings.ImageQuality);
            // The template is built from the first capture only after the finger is lifted.
            var tmpEnrollTemplate = TokenService.TemplateBuilder.BuildEnrollTemplate(tmpEnrollFinger, fingerNumber, Settings.FarLevel);

            FireProcessInfo(GetInfoWithFingerTitle(Messages.FingerPrintsEnrollController_AttachFingerAgain, fingerNumber));
            // The second capture is kept raw as the identifier that Enroll validates the template
            // against.
            var tmpAuthenticationFinger = Reader.CaptureIdentifier(Settings.EnrollTimeout, Settings.ImageQuality);
            Reader.StopCapture();
            if (StopEvent.WaitOne(1000))
                return null;

            // RemoveImageOnScanResult
            if (ClearImage != null)
                ClearImage();

            FireProcessInfo(GetInfoWithFingerTitle(Messages.FingerPrintsEnrollController_LiftFinger, fingerNumber));
            Reader.WaitLeaveFinger(Settings.EnrollTimeout, Settings.ImageQuality);

            return new Tuple<IEnrollTemplate, IBioIdentifier>(tmpEnrollTemplate, tmpAuthenticationFinger);
        }

        #endregion

        #region " Process Helpers "

        protected void SaveToFile(IEnrollTemplate template)
        {
            // Replaces any file already at the path.
            File.WriteAllBytes(SaveImagePath, template.OriginalBitmap);
        }

        protected void FireProcessInfo(String info, Boolean isAlert=false)
        {
            // Blank messages are dropped and raise no event.
            if (OnProcessInfo !=null && !String.IsNullOrWhiteSpace(info))
                OnProcessInfo(info,isAlert);
        }

        private void FireTemplateDone(IEnrollTemplate template)
        {
            if (OnTemplateDone != null)
                OnTemplateDone(SelectedFingerNumber, template);
        }

        protected String GetInfoWithFingerTitle(String formatString, EFinger finger)
        {
            // Format strings take the localized finger name as {0}. A blank format yields the name
            // alone.
            if (String.IsNullOrWhiteSpace(formatString))
                return LocalizedEnumConverter.ConvertToString(finger);

            return String.Format(formatString, LocalizedEnumConverter.ConvertToString(finger));
        }

        #endregion

        #region " Fields "

        private static ILog Logger = LogManager.GetLogger(typeof(FingerPrintsEnrollController));

        #endregion
    }
}
