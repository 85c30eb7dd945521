/*
 * Computes the GOST 28147-89 MAC inside a CSP. ConstructKey imports raw key bytes under the chosen
 * substitution-table OID and sets key meshing on the handle. Construct creates the provider hash
 * object bound to that key and loads the start value. Both methods destroy the handle they created
 * if a later step throws.
 */
using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP.GOST28147
{
    ///////////////////////////////////////////////////////////////////////////
    // Имитовставка ГОСТ 28147-89
    ///////////////////////////////////////////////////////////////////////////
    public class Imito : Aladdin.CAPI.CSP.Mac
    {
        // таблица подстановок, смешивание ключа и синхропосылка
        private string sboxOID; private KeyMeshing keyMeshing; private byte[] start; 

        // конструктор
        public Imito(ContextHandle hContext, string sboxOID, KeyMeshing keyMeshing, byte[] start) 
            : base(hContext) 
        { 
            this.sboxOID = sboxOID; this.keyMeshing = keyMeshing; this.start = start; 
        }
        // размер имитовставки и ключа
        public override int HashSize { get { return 4;  } }
        /// <summary>
        /// Key bytes handed to ConstructKey are expected to be 32 long.
        /// </summary>
        public override int KeySize  { get { return 32; } }

        // создать ключ
        public override KeyHandle ConstructKey(byte[] key)
        {
            // Parameter 101 is set to 1 only for KeyMeshing.Pro, otherwise to 0.
            KeyHandle hKey = BlockEngine.ConstructKey(hContext, key, sboxOID); try
            {
                // установить смешивание ключа
                Handle.SetParam(hKey, 101, (keyMeshing == KeyMeshing.Pro) ? 1u : 0u); 
            }
            catch { hKey.Destroy(); throw; } return hKey;
        }
        // создать алгоритм вычисления имитовставки
        public override HashHandle Construct(KeyHandle hKey)
        {
            // When start is null, the parameter 8 call is skipped and no start value is set on the
            // handle.
            HashHandle hHash = hContext.CreateHash(32799, hKey, 0); try
            {
                // установить синхропосылку
                if (start != null) Handle.SetParam(hHash, 8, start, 0); 
            }
            catch { hHash.Destroy(); throw; } return hHash;
        }
    }
}
