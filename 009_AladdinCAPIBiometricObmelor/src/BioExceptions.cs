/*
 * Defines the exception hierarchy for biometric failures. BioExcepton is the base and always has
 * an empty message. Each subclass only names a kind of failure and forwards an optional inner
 * exception, so catching BioExcepton catches all of them. Every class carries the DebugAspect
 * attribute.
 */
using System;
using DLL = Aladdin.CAPI.Biometric.Obmelor.BSAPI.DLL;
using log4net;
using Aladdin.Logging;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    [DebugAspect]
    public class BioExcepton : Exception
    {
        /// <summary>
        /// The message is always empty, so the exception type and the inner exception are all a
        /// handler can inspect. Null is accepted for innerException.
        /// </summary>
        public BioExcepton(Exception innerException) : base(string.Empty, innerException) { } 
    }

    [DebugAspect]
    public class BioReaderEnumExcepton : BioExcepton
    {
        public BioReaderEnumExcepton(Exception innerException) : base(innerException) { } 
    }

    [DebugAspect]
    public class BioImageConvertExcepton : BioExcepton
    {
        public BioImageConvertExcepton(Exception innerException) : base(innerException) { } 
    }

    [DebugAspect]
    public class BioVerifyTemplateConvertExcepton : BioExcepton
    {
        public BioVerifyTemplateConvertExcepton(Exception innerException) : base(innerException) { } 
    }

    [DebugAspect]
    public class BioEnrollTemplateConvertExcepton : BioExcepton
    {
        public BioEnrollTemplateConvertExcepton(Exception innerException) : base(innerException) { } 
    }

    [DebugAspect]
    public class BioVerifyTemplateCreateExcepton : BioExcepton
    {
        public BioVerifyTemplateCreateExcepton(Exception innerException) : base(innerException) { } 
    }

    [DebugAspect]
    public class BioImageCaptureException : BioExcepton
    {
        public BioImageCaptureException(Exception innerException) : base(innerException) { } 
    }
}
