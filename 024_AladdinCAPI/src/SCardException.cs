/*
 * Reports smart-card errors as a Win32Exception, built either from an error code or around another
 * exception.
 */
using System;
using System.ComponentModel;

namespace Aladdin.CAPI
{
    public class SCardException : Win32Exception
    {
        public SCardException(int code)
            : base(code) { }
        
        public SCardException(Exception ex)
            : base(string.Empty, ex) { }
      
    }
}
