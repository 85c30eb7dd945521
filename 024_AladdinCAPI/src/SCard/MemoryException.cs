/*
 * An SCardException that wraps another exception and carries the free-memory figure its thrower
 * passes in. The figure is set once in the constructor and read through FreeMemory.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;


namespace Aladdin.CAPI.SCard
{
    public class MemoryException : SCardException
    {
        private UInt32 m_FreeMemory;

        public MemoryException(Exception innerException, UInt32 freeMemory)
            : base(innerException)
        {
            m_FreeMemory = freeMemory;
        }

        public UInt32 FreeMemory
        {
            get
            {
                return m_FreeMemory;
            }
        }
    }

}
