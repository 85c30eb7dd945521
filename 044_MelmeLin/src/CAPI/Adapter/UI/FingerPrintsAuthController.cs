/*
 * Captures one fingerprint from the selected reader, builds a match template for the chosen finger
 * and passes it with the finger number to OnMatchTemplateDone subscribers. Enroll overrides the
 * base class step and relies on inherited state: Reader, Settings, StopEvent and
 * SelectedFingerNumber. SelectedFingerInfo must be set before Enroll runs, because its FingerIndex
 * feeds the prompt and it is also passed to the template builder. A stop request, a capture
 * failure or a null template ends the run without raising the event; errors are only logged.
 */
using System;
using MelmeLin.CAPI.Adapter.Bio;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;
using Log = log4net;
using Source = MelmeLin.CAPI.Adapter.Localization.Messages;

namespace MelmeLin.CAPI.Adapter.UI
{
    /// <summary> Контроллер процесса аутентификации по отпечатку </summary>
    public class FingerPrintsAuthController : FingerPrintsEnrollController
    {
        /// <summary>
        /// One static logger is shared by all controller instances.
        /// </summary>
        private static readonly Log.ILog Logger = Log.LogManager.GetLogger(typeof(FingerPrintsAuthController));

        /// <summary> Конструктор </summary>
        public FingerPrintsAuthController(ITokenService tokenService, FingerPrintsSettings settings)
            : base(tokenService, settings) { }

        /// <summary> Информация о выбранном отпечатке </summary>
        public IFingerInfo SelectedFingerInfo { get; set; }

        /// <summary> Событие готовности шаблона </summary>
        public event Action<int, IMatchTemplate> OnMatchTemplateDone;
 
        /// <summary> Считывание идентификационной информации с биометрического носителя </summary>
        protected override void Enroll()
        {
            Logger.DebugFormat("Start Auth. SelectedFingerNumber: {0} Reader: {1}", SelectedFingerNumber, Reader == null ? "NULL" : Reader.ToString());
            Logger.DebugFormat("Start Auth. Settings: {0}", Settings == null ? "NULL" : Settings.ToString());

            try
            {
                // If SelectedFingerInfo is null, the exception thrown here is caught below, so no
                // capture starts.
                FireProcessInfo(GetInfoWithFingerTitle(Source.FingerPrintsAuthController_EnrollFinger, SelectedFingerInfo.FingerIndex), false);

                // Создание идентификатора отпечатка
                var builder = new TemplateBuilder();
                var identifier = Reader.CaptureIdentifier(Settings.EnrollTimeout, Settings.ImageQuality);
                // StopCapture is called before the stop check, so it runs whether or not a stop
                // was requested during capture.
                Reader.StopCapture();
                // A 1 ms wait only polls the stop signal; if it is set, no template is built and
                // no event fires.
                if (StopEvent.WaitOne(1)) return;

                // Получение шаблона для сравнения
                var template = builder.BuildMatchTemplate(identifier, SelectedFingerInfo);

                FireProcessInfo(Source.FingerPrintsAuthController_LiftFinger, false);

                // A null template is turned into an exception so that it goes through the same
                // logging path as other failures.
                if (template == null)
                    throw new Exception(Source.FingerPrintsAuthController_FingerIsNotReceived);

                FireMatchTemplateDone(template);
            }
            catch (Exception ex)
            {
                // Exceptions are logged at Debug level and not rethrown, so the caller simply
                // never receives OnMatchTemplateDone.
                Logger.Debug("Enroll", ex);
            }
        }

        /// <summary> Вызов события готовности шаблона </summary>
        private void FireMatchTemplateDone(IMatchTemplate template)
        {
            // The null check lets the method run with no subscribers; the number sent is the
            // inherited SelectedFingerNumber, not SelectedFingerInfo.
            if (OnMatchTemplateDone != null)
                OnMatchTemplateDone(SelectedFingerNumber, template);
        }
    }
}
