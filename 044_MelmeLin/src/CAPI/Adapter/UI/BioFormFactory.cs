/*
 * Builds fingerprint enrollment and authentication forms around one token service and one settings
 * object. Both create paths refresh the settings' reader list from the overridable reader lookup
 * before building the form, so each form sees the readers present at that moment.
 */
using System.Windows.Forms;
using log4net;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.UI
{
    public class BioFormFactory : IBioFormFactory
    {
        protected ITokenService _service;
        /// <summary>
        /// Shared by every form this factory builds; its Readers list is overwritten on each create
        /// call.
        /// </summary>
        protected FingerPrintsSettings _settings;

        public string PredefinedPinValue { get; set; }

        public BioFormFactory(ITokenService tokenService, FingerPrintsSettings settings)
        {
            _service = tokenService;
            _settings = settings;
        }

        public BioFormFactory(ITokenService tokenService)
        {
            _service = tokenService;
            _settings = new FingerPrintsSettings();
        }

        /// <summary>
        /// The finger number is ignored here; subclasses can override to use it.
        /// </summary>
        public virtual FingerPrintsEnrollForm CreateEnrollForm(int fingerNumber)
        {
            return CreateEnrollForm();
        }

        public FingerPrintsEnrollForm CreateEnrollForm()
        {
            _settings.Readers = GetReaders();
            return new FingerPrintsEnrollForm(_service, _settings);
        }
        public FingerPrintsAuthForm CreateAuthForm(IFingerInfo[] fingers , AuthFactorType authType, bool bioIsLocked = false)
        {
            _settings.Readers = GetReaders();

            string predefinedPin = null;
            // An empty string is treated like null, so the form gets a predefined PIN only when a
            // non-empty value is set.
            if (!string.IsNullOrEmpty(PredefinedPinValue))
            {
                predefinedPin = PredefinedPinValue;
            }

            return new FingerPrintsAuthForm(_service, fingers, authType, _settings, predefinedPin, bioIsLocked);
        }

        protected virtual IFingerPrintReader[] GetReaders()
        {
            return _service.EnumerateFingerPrintReaders();
        }

        private static ILog Logger = LogManager.GetLogger(typeof(BioFormFactory));
    }
}
