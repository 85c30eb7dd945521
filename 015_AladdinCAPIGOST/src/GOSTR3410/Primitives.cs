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
        public static byte[] EncodeRFC4490(BigInteger s, BigInteger r)
        {
            // The layout is fixed at 64 bytes: two 32-byte big-endian halves, the first from s and
            // the second from r.
            byte[] signature = new byte[64]; 

            // An unsigned minimal-length form, so a value with leading zero bytes comes out
            // shorter than 32 bytes.
            byte[] sBytes = s.ToByteArrayU(); 
            
            // Right-aligns s in the first half, leaving zero padding in front. For example, a
            // 31-byte value starts at offset 1. A value longer than 32 bytes gives a negative
            // offset and the copy throws.
            Array.Copy(sBytes, 0, signature, 32 - sBytes.Length, sBytes.Length); 

            byte[] rBytes = r.ToByteArrayU(); 
            
            // Right-aligns r in bytes 32 to 63 in the same way.
            Array.Copy(rBytes, 0, signature, 64 - rBytes.Length, rBytes.Length); 
            
            return signature; 
        }

        [DebugAspect(Log = false)]
        public static void DecodeRFC4490(byte[] signature, out BigInteger s, out BigInteger r)
        {
            // Bytes 0 to 31 are read as an unsigned big-endian number, so leading zero padding
            // does not change the value.
            byte[] sBytes = new byte[32]; 
            Array.Copy(signature, 0, sBytes, 0, 32); 

            byte[] rBytes = new byte[32]; 
            Array.Copy(signature, 32, rBytes, 0, 32); 

            // The sign flag 1 keeps both halves non-negative whatever their top bit is.
            r = new BigInteger(1, rBytes); s = new BigInteger(1, sBytes); 
        }
    }
}
