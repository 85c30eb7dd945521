/*
 * Wraps an adapter-layer BioFormFactory from MelmeLin.CAPI.Adapter.UI and hands out fingerprint
 * enrollment and authentication forms. Each public constructor builds the adapter factory. Each
 * Create method asks the adapter for a form and wraps the result in this library's
 * FingerPrintsEnrollForm or FingerPrintsAuthForm. PredefinedPinValue reads and writes straight
 * through to the adapter, so internalFactory must be set before it is touched.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using MelmeLin.Common;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;
using log4net;

namespace MelmeLin.CryptoCore.UI
{
    public class BioFormFactory
    {
        private static ILog Logger = LogManager.GetLogger(typeof(BioFormFactory));
        protected ITokenService _service;
        protected FingerPrintsSettings _settings;

        /// <summary>
        /// Every form and the PIN value go through this field. ImageBioFormFactory stores its own
        /// adapter type here.
        /// </summary>
        protected MelmeLin.CAPI.Adapter.UI.BioFormFactory internalFactory;

        public string PredefinedPinValue
        {
            get { return internalFactory.PredefinedPinValue; }
            set { internalFactory.PredefinedPinValue = value; }
        }

        /// <summary>
        /// Assigns nothing, so a subclass that chains to this constructor must set internalFactory
        /// itself before any member is used.
        /// </summary>
        internal BioFormFactory()
        {

        }

        public BioFormFactory(ITokenService tokenService, FingerPrintsSettings settings)
        {
            // The settings are converted to the adapter's settings type first, so a null settings
            // argument throws here.
            internalFactory = new MelmeLin.CAPI.Adapter.UI.BioFormFactory(tokenService, settings.ToInternalSettings());
        }

        public BioFormFactory(ITokenService tokenService)
        {
            internalFactory = new MelmeLin.CAPI.Adapter.UI.BioFormFactory(tokenService);
        }

        /// <summary>
        /// The base version ignores fingerNumber and returns the same form as the parameterless
        /// overload. ImageBioFormFactory overrides it to pass the number on.
        /// </summary>
        public virtual FingerPrintsEnrollForm  CreateEnrollForm(Int32 fingerNumber)
        {
            return CreateEnrollForm();
        }

        public FingerPrintsEnrollForm CreateEnrollForm()
        {
            return 
                new FingerPrintsEnrollForm(internalFactory.CreateEnrollForm());
        }

        public FingerPrintsAuthForm CreateAuthForm(IFingerInfo[] fingers, AuthFactorType authType, Boolean bioIsLocked = false)
        {
            return
                new FingerPrintsAuthForm(internalFactory.CreateAuthForm(fingers, authType, bioIsLocked));
        }

        protected virtual IFingerPrintReader[] GetReaders()
        {
            return _service.EnumerateFingerPrintReaders();
        }


    }
}
