/*
 * Adapts a BMFH_Template to IFingerEnrollTemplate, and keeps with it the BioMatch instance and
 * finger index that the constructor receives. Validate turns the caller's image bitmap into a
 * BM_Image through BioMatch, then has BioMatch check that image against the stored template.
 * GetReferenceData returns the template's ReferenceData array and GetPublicData returns its
 * BiometricHeader array. When a failure occurs in these three methods, it is logged and rethrown
 * wrapped in a library-specific exception.
 */
using System;
using System.Diagnostics;

using log4net;
using PreciseBiometrics.BMFH;
using Aladdin.Logging;
using PostSharp.Aspects;


namespace Aladdin.CAPI.Biometric.Obmelor
{
    class ObmelorEnrollTemplate : IFingerEnrollTemplate
    {
        private readonly log4net.ILog _log = LogManager.GetLogger("BioLogging");
        /// <summary>
        /// Only Validate uses this; the data accessors need just the template and the index.
        /// </summary>
        private BioMatch _bio = null;
        private BMFH_Template _template = null;
        private Int32 _idxFinger;

        #region Ctor

        [PublicAspect]
        public ObmelorEnrollTemplate(BioMatch bio, BMFH_Template template, Int32 idxFinger)
        {
            _bio = bio;
            _template = template;
            _idxFinger = idxFinger;
        }
        #endregion

        #region IFingerEnrollTemplate Members

        [PublicAspect]
        bool IFingerEnrollTemplate.Validate(IFingerImage validationImage)
        {
            // This starting false is never returned, because the return is reached only after the
            // validation call has set result through its out parameter.
            Boolean result = false;

            try
            {
                String localizedString = "Start verifying enroll template";
                _log.Debug(localizedString);
				PreciseBiometrics.BMFH.BM_Image template;
				// This must run first, because its out value is the image argument of the
				// validation call.
				_bio.ImportImageFromBitmap(validationImage.GetBitmap(), out template);
                _bio.ValidateEnrolmentTemplateWithImage(template, _template, out result);
                _log.DebugFormat("Template validated. Result: {0}", result.ToString());
            }
            catch (Exception ex)
            {
                _log.Debug("Failed to verify enroll fingerprint template");
                // Any failure is rethrown wrapped around the caught exception, including a null
                // image, a null BioMatch or a library error.
                throw new BioCheckTemplateExcepton(ex);
            }
            return result;
        }

        [PublicAspect]
        byte[] IFingerEnrollTemplate.GetReferenceData()
        {
            try
            {
                // The read sits inside the try, so a null template surfaces as the conversion
                // exception rather than a raw NullReferenceException.
                return _template.ReferenceData;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Failed to convert enroll template to binary array: {0}", ex.Message);
                throw new BioEnrollTemplateConvertExcepton(ex);
            }            
        }

        [PublicAspect]
        byte[] IFingerEnrollTemplate.GetPublicData()
        {
            try
            {
                return _template.BiometricHeader;
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Failed to convert enroll template to binary array: {0}", ex.Message);
                throw new BioEnrollTemplateConvertExcepton(ex);
            }
        }

        [PublicAspect]
        Int32 IFingerEnrollTemplate.FingerIndex()
        {
            return _idxFinger;
        }

        #endregion
    }
}
