/*
 * Looks up a parameter set by identifier, takes its packed substitution table and unpacks it with
 * DecodeSBox, with separate lookups for the cipher and hash parameter sets.
 */
namespace Aladdin.CAPI.GOST.NortaVio
{
    using System;

    /// <summary>Алгоритм выработки ключа</summary>
    public enum KeyMeshing : uint
    {
        None = 0,
        Pro  = 1
    };

    /// <summary>Вспомогательные функции</summary>
    internal static class Tools
    {
        public static byte[] DecodeSBox(byte[] encoded)
        {
            // Reads 64 input bytes, and a shorter input throws, into 8 blocks of 16 nibbles, each
            // nibble stored in its own byte.
            byte[] decoded = new byte[128];

            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Column j's high nibbles fill block 2j and its low nibbles fill block 2j+1;
                    // for example, encoded[5] = 0xA3 (i=1, j=1) gives decoded[33] = 0xA and
                    // decoded[49] = 0x3.
                    decoded[j * 32 + i     ] = (byte)((encoded[i * 4 + j] & 0xF0) >> 4);
                    decoded[j * 32 + i + 16] = (byte) (encoded[i * 4 + j] & 0x0F);
                }
            }

            return decoded;
        }

        public static byte[] GetCipherSBox(String sboxOID)
        {
            // закодированный набор замен, следующий за шаблоном
            byte[] encoded = 
                Aladdin.ASN1.GOST.NortaVio.GOST28147ParamSet.Parameters(sboxOID).EUZ.Value;

            // раскодировать набор замен
            return DecodeSBox(encoded);
        }

        public static byte[] GetHashSBox(String sboxOID)
        {
            // закодированный набор замен, следующий за шаблоном
            byte[] encoded = 
                Aladdin.ASN1.GOST.NortaVio.GOSTR3411ParamSet.Parameters(sboxOID).HUZ.Value;
            
            // раскодировать набор замен
            return DecodeSBox(encoded);
        }
    }
}
