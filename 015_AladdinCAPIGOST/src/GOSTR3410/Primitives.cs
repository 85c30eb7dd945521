using System;

using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Преобразования подписи
    ///////////////////////////////////////////////////////////////////////////
    internal static class Primitives
    {
        // кодирование / раскодирование
        [DebugAspect(Log = false)]
        public static byte[] EncodeRFC4490(BigInteger s, BigInteger r, int size)
        {
            // The layout is two big-endian halves of size bytes each (32 or 64), the first from s
            // and the second from r.
            byte[] signature = new byte[2 * size]; 

            // An unsigned minimal-length form, so a value with leading zero bytes comes out
            // shorter than size bytes.
            byte[] sBytes = s.ToByteArrayU(); 
            
            // Right-aligns s in the first half, leaving zero padding in front. For example, a
            // 31-byte value starts at offset 1. A value longer than size bytes gives a negative
            // offset and the copy throws.
            Array.Copy(sBytes, 0, signature, size - sBytes.Length, sBytes.Length); 

            byte[] rBytes = r.ToByteArrayU(); 
            
            // Right-aligns r in the second half in the same way.
            Array.Copy(rBytes, 0, signature, 2 * size - rBytes.Length, rBytes.Length); 
            
            return signature; 
        }

        [DebugAspect(Log = false)]
        public static void DecodeRFC4490(byte[] signature, out BigInteger s, out BigInteger r)
        {
            // Each half is read as an unsigned big-endian number, so leading zero padding
            // does not change the value.
            int size = signature.Length / 2; byte[] sBytes = new byte[size]; 
            Array.Copy(signature, 0, sBytes, 0, size); 

            byte[] rBytes = new byte[size]; 
            Array.Copy(signature, size, rBytes, 0, size); 

            // The sign flag 1 keeps both halves non-negative whatever their top bit is.
            r = new BigInteger(1, rBytes); s = new BigInteger(1, sBytes); 
        }
    }
}
