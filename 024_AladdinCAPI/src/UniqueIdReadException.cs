/*
 * Specializes SCardException and only wraps an inner exception; it has no error-code constructor.
 */
using System;

namespace Aladdin.CAPI
{
    public class UniqueIdReadException : SCardException
    {
        public UniqueIdReadException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
