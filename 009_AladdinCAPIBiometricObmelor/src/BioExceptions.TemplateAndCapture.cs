using System;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    /// <summary>
    /// Ошибка создания child-отпечатка пальца
    /// </summary>
    public class BioEnrollTemplateCreateExcepton : BioExcepton
    {
        /// <summary>
        /// Only the wrapped engine error is kept; no message of its own is added, so callers read
        /// details from the inner exception.
        /// </summary>
        public BioEnrollTemplateCreateExcepton(Exception innerException)
            : base(innerException)
        {
        }

    }


    /// <summary>
    /// Ошибка верификации отпечатка пальца
    /// </summary>
    public class BioCheckTemplateExcepton : BioExcepton
    {
        /// <summary>
        /// Raised when the verification step itself fails, as distinct from a non-matching finger.
        /// </summary>
        public BioCheckTemplateExcepton(Exception innerException)
            : base(innerException)
        {
        }

    }

    /// <summary>
    /// Ошибка захвата отпечатка пальца (таймаут)
    /// </summary>
    public class BioTimeoutCaptureException : BioExcepton
    {
        /// <summary>
        /// The cause of the timeout travels as the inner exception.
        /// </summary>
        public BioTimeoutCaptureException(Exception innerException)
            : base(innerException)
        {
        }

    }
}
