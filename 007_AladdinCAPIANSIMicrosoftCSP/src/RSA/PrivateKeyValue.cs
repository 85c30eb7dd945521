/*
 * Fills the RSA private key's numeric components from a private-key blob exported from the CSP key
 * pair, reading them in the order the blob stores them.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP.RSA
{
    public partial class PrivateKey
    {
        // Прочитать компоненты ключа из PRIVATEKEYBLOB (ключ должен быть экспортируемым)
        private void GetPrivateValue(KeyHandle hKeyPair)
        {
            byte[] blob = hKeyPair.Export(KeyHandle.Zero, Microsoft.CSP.Provider.PRIVATEKEYBLOB, 0); 

            // проверить сигнатуру RSA2
            int offset = 0; int bits; if (Microsoft.CSP.Provider.ReadHeader(blob, Microsoft.CSP.Provider.PRIVATEKEYBLOB, ref offset, out bits) != 0x32415352)
            {
                throw new System.IO.InvalidDataException(); 
            }
            // прочитать компоненты ключа
            publicExponent  = Aladdin.Math.BigInteger.ValueOf(System.BitConverter.ToUInt32(blob, offset)); offset += 4; 
            // Field sizes follow from the bit length in the header. For 2048 bits, the modulus and
            // the private exponent take 256 bytes each, and the two primes, the two CRT exponents
            // and the coefficient take 128 bytes each, so 1152 bytes follow the 4-byte public
            // exponent. ReadInteger advances offset past each field, so these reads must stay in
            // this order.
            modulus         = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits /  8); 
            prime1          = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits / 16); 
            prime2          = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits / 16); 
            exponent1       = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits / 16); 
            exponent2       = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits / 16); 
            coefficient     = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits / 16); 
            privateExponent = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, bits /  8); 
        }
    }
}
