using System;
using System.ComponentModel;
using Aladdin.Logging;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.NortaVio;

///////////////////////////////////////////////////////////////////////////
//  Симметричный шифр Госта 28147-89 на перестановках из стандарта VipNet
//
//  Версия   5.0
//  Дата     18.01.2019
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
    /// <summary>
    /// GOST 28147-89 block cipher whose keys get the substitution box and key-meshing mode set
    /// before use.
    /// </summary>
    public class BlockCipher : Aladdin.CAPI.CSP.BlockCipher
    {
        /// <summary>
        /// Object identifier of the substitution box, written into every key built by ConstructKey.
        /// </summary>
        private String         m_SboxOid;
        private KeyMeshing     m_Meshing;

        // конструктор
        public BlockCipher(
            ContextHandle hContext, String sboxOid, KeyMeshing meshing, 
            CipherMode mode, PaddingMode padding, byte[] iv)
                : base(new BlockEngine(hContext), mode, padding, iv)
        {
            // Both values are stored unchecked; an unknown meshing value fails only when a key is
            // built.
            m_SboxOid = sboxOid; m_Meshing = meshing;
        }
        // получить данные ключа
        public override KeyHandle ConstructKey(byte[] key)
        {
            // создать пустой ключ
            KeyHandle hKey = base.ConstructKey(key); try
            {
                // определить режим смены ключа
                uint ks = 0; switch (m_Meshing)
                {
                case KeyMeshing.None:    
                    ks = 0; break;
                case KeyMeshing.Pro: 
                    ks = 1; break;
                 // Any meshing mode other than none or NortaVio A is rejected, and the key is
                 // destroyed by the catch below.
                 default: throw new InvalidEnumArgumentException();
                }
                // установить параметры ключа
                Handle.SetParam(hKey, 104, m_SboxOid, 0);
                // Meshing is sent to the provider as 0 for none and 1 for NortaVio A.
                Handle.SetParam(hKey, 101, ks,        0);
            }
            // обработать возможную ошибку
            catch { hKey.Destroy(); throw; } return hKey;
        }
    }
}
