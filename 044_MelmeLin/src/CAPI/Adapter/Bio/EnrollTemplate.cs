/*
 * Wraps a native finger enrollment template together with the bitmap it was built from. It exposes
 * the finger as EFinger and checks fresh captures against the template; TemplateBuilder creates
 * these objects.
 */
using System;
using Aladdin.CAPI;
using MelmeLin.Common.Bio;
using SYRERIX.Common;

namespace MelmeLin.CAPI.Adapter.Bio
{
    internal class EnrollTemplate : IEnrollTemplate
    {
        private readonly IFingerEnrollTemplate m_EnrollTemplate;
        private readonly byte[] m_OriginalBitmap;

        public EnrollTemplate(IFingerEnrollTemplate enrollTemplate, byte[] originalBitmap)
        {
            Helpers.CheckNull(enrollTemplate, "enrollTemplate");
            Helpers.CheckNull(originalBitmap, "originalBitmap");

            m_EnrollTemplate = enrollTemplate;
            m_OriginalBitmap = originalBitmap;
        }

        public EFinger FingerIndex { get { return (EFinger) m_EnrollTemplate.FingerIndex(); } }
        public byte[] OriginalBitmap { get { return m_OriginalBitmap; } }

        /// <summary>
        /// Only the adapter's BioIdentifier can be checked, because its FingerImage is what the
        /// native template compares. A null argument throws via CheckNull, and any other
        /// implementation throws InvalidCastException.
        /// </summary>
        public bool Validate(IBioIdentifier validationIdentifier)
        {
            Helpers.CheckNull(validationIdentifier, "validationIdentifier");

            var val = validationIdentifier as BioIdentifier;
            if (val != null)
                return m_EnrollTemplate.Validate(val.FingerImage);

            throw new InvalidCastException("Invalid validation identifier");
        }

        internal IFingerEnrollTemplate InternalTemplate { get { return m_EnrollTemplate; } }
    } // class EnrollTemplate
}
