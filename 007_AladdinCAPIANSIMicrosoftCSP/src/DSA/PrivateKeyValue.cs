using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP.DSA
{
    public partial class PrivateKey
    {
        // Прочитать личный ключ из PRIVATEKEYBLOB (ключ должен быть экспортируемым)
        private void GetPrivateValue(KeyHandle hKeyPair)
        {
            byte[] blob = hKeyPair.Export(KeyHandle.Zero, Microsoft.CSP.Provider.PRIVATEKEYBLOB, 0); 

            // проверить сигнатуру DSS2
            int offset = 0; int bits; if (Microsoft.CSP.Provider.ReadHeader(blob, Microsoft.CSP.Provider.PRIVATEKEYBLOB, ref offset, out bits) != 0x32535344)
            {
                throw new System.IO.InvalidDataException(); 
            }
            // пропустить параметры P, Q, G и прочитать X
            offset += bits / 8 + 20 + bits / 8; x = Microsoft.CSP.Provider.ReadInteger(blob, ref offset, 20); 
        }
    }
}
