/*
 * Pairs a BMFH_Template with a finger index and exposes them through IFingerMatchTemplate. GetData
 * returns the template's ValidationData, and FingerIndex returns the index given to the
 * constructor unchanged.
 */
using System;

using log4net;
using PreciseBiometrics.BMFH;
using Aladdin.Logging;
using PostSharp.Aspects;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    class ObmelorMatchTemplate : IFingerMatchTemplate
    {
        private readonly log4net.ILog _log = LogManager.GetLogger("BioLogging");
        private BMFH_Template _template = null;
        private Int32 _idxFinger;

        #region Ctor

        [PublicAspect]
        public ObmelorMatchTemplate(BMFH_Template template, Int32 idxFinger)
        {
            _template = template;
            _idxFinger = idxFinger;
        }
        #endregion

        #region IFingerMatchTemplate Members

        [PublicAspect]
        byte[] IFingerMatchTemplate.GetData()
        {
            try
            {
                return _template.ValidationData;
            }
            catch (Exception ex)
            {
                // A null template or a failing property read ends here; the message is logged at
                // error level and then rethrown wrapped around the caught exception.
                _log.ErrorFormat("Failed to convert verification template to binary array: {0}", ex.Message);
                throw new BioVerifyTemplateConvertExcepton(ex);
            }
        }

        [PublicAspect]
        Int32 IFingerMatchTemplate.FingerIndex()
        {
            return _idxFinger;
        }
        #endregion
    }
}
