/*
 * Implements the MGF1 mask generation function: it hashes the seed followed by a 4-byte big-endian
 * counter, and writes the hash outputs one after another into the destination range. A final
 * partial hash fills any remainder.
 */
using System;

using Aladdin.CAPI;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
////////////////////////////////////////////////////////////////////////////
// MGF1

[PublicAspect]
public class MGF1 : IMGF
{
    // Конструктор
    public MGF1(IHash hashAlgorithm)
    {
        // The hash's HashSize sets how many output bytes each counter step yields.
        this.hashAlgorithm = hashAlgorithm;
    }

    // Сгенерировать
    public void Generate(
        byte[] src, byte[] dest, int destOff, int destLen)
    {
        // The seed is copied once, and the 4 trailing bytes are rewritten with the counter before
        // each hash.
        byte[] buf = new byte[src.Length + 4];
        Array.Copy(src, 0, buf, 0, src.Length);
        // Used as a byte count in the copies; for example, ch = 32 and destLen = 70 gives two full
        // blocks (counters 0 and 1) and a 6-byte tail from counter 2.
        int ch     = hashAlgorithm.HashSize;
        int cnt    = 0;
        // основная часть
        for (cnt = 0; cnt < (destLen / ch); cnt++)
        {
            // The counter is stored most significant byte first.
            buf[src.Length + 0] = unchecked((byte)(cnt >> 24));
            buf[src.Length + 1] = unchecked((byte)(cnt >> 16));
            buf[src.Length + 2] = unchecked((byte)(cnt >>  8));
            buf[src.Length + 3] = unchecked((byte)(cnt >>  0));
            byte[] hash = Crypto.HashData(hashAlgorithm, buf, 0, buf.Length);
            Array.Copy(hash, 0, dest, destOff + (ch * cnt), ch);
        }
        // хвостик
        int left = destLen - (ch * cnt);
        // When destLen is an exact multiple of ch, including zero, no tail hash is computed.
        if (left == 0) return;
        // cnt now holds the number of full blocks, so the tail uses the next counter value.
        buf[src.Length + 0] = unchecked((byte)(cnt >> 24));
        buf[src.Length + 1] = unchecked((byte)(cnt >> 16));
        buf[src.Length + 2] = unchecked((byte)(cnt >>  8));
        buf[src.Length + 3] = unchecked((byte)(cnt >>  0));
        byte[] hash2 = Crypto.HashData(hashAlgorithm, buf, 0, buf.Length);
        // Only the first left bytes of the last hash are used.
        Array.Copy(hash2, 0, dest, destOff + (ch * cnt), left);
    }

    /////////////////////////////////////////////////////////////////////////
    // Закрытые данные и методы
    /////////////////////////////////////////////////////////////////////////
    private IHash hashAlgorithm;
}

} // Aladdin.CAPI.ANSI
