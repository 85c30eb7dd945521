/*
 * Computes a 4-byte GOST 28147 MAC through a CSP context. ConstructKey makes a session key with
 * BlockEngine and sets its substitution table and key-meshing parameter, while Construct opens a
 * MAC hash object on that key and sets its start value. Init, Update and Finish keep a byte count
 * beside the base state, so Finish can refuse inputs that are too short.
 */
using System.ComponentModel;
using System.IO;

using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
    /// <summary>
    /// Имитовставка.
    /// </summary>
    public class Imito : CAPI.CSP.Mac
    {
        // идентификаторы алгоритма и параметров
        private const uint CALG_G28147_MAC = 32799;
        private const uint KP_SBOX         = 104;
        private const uint KP_DKLEN        = 101;
        private const uint HP_MAC_START    = 8;

        /// <summary>
        /// These three values are fixed by the constructor and are applied to every key or hash
        /// handle this object creates.
        /// </summary>
        private string m_SboxOid;
        private KeyMeshing m_Meshing;
        private byte[]     m_Start;

        /// <summary>
        /// Bytes passed to Update since the last Init; for example, 8 bytes makes Finish throw,
        /// while 9 bytes goes on to base.Finish.
        /// </summary>
        private int m_nTotal;

        ////////////////////////////////////////////////////////////////////
        // Конструктор и основные параметры
        ///////////////////////////////////////////////////////////////////
		public Imito(CAPI.CSP.ContextHandle hContext,
            string   sboxOid, KeyMeshing meshing, byte[] start) : base(hContext)
		{
		    // установить пареметры
            m_SboxOid = sboxOid;
            m_Meshing = meshing;
            m_Start   = start;
		}
		public override int HashSize 
		{
			get { return 4; }
		}
		public override int KeySize 
		{
			get { return 32; }
		}
		public override KeyHandle ConstructKey(byte[] key)
		{
            // Maps the meshing mode to the KP_DKLEN value: None gives 0 and Pro gives 1.
            uint dwDklen;

            // определить тип мешания
            switch (m_Meshing)
            {
            case KeyMeshing.None : dwDklen = 0; break;    
            case KeyMeshing.Pro  : dwDklen = 1; break;
            // Any other mode throws here, before a key handle exists, so nothing has to be
            // released.
            default                                : throw new System.ComponentModel.InvalidEnumArgumentException();
            }
            // создать сессионный ключ
            BlockEngine pEngine = new BlockEngine(hContext);

            CAPI.CSP.KeyHandle hKey = pEngine.ConstructKey(key);

            // If either parameter cannot be set, the handle is destroyed before rethrowing, so
            // callers only ever receive a fully configured key.
            try
            {
                // установить параметры
                CAPI.CSP.Handle.SetParam(hKey, KP_SBOX,  m_SboxOid, 0);
                CAPI.CSP.Handle.SetParam(hKey, KP_DKLEN, dwDklen,   0);
            }
            catch { hKey.Destroy(); throw; }
    
            // возвратить сгенерированный ключ
            return hKey;
		}
		public override HashHandle Construct(KeyHandle hKey)
		{
            // создать имитовставку
            HashHandle hHash = hContext.CreateHash(CALG_G28147_MAC, hKey, 0);
                
            // A failure to set the start value destroys the new hash handle before rethrowing.
            try
            {
                // установить параметры имитовставки
                CAPI.CSP.Handle.SetParam(hHash, HP_MAC_START, m_Start, 0);
            }
            catch { hHash.Destroy(); throw; }

            // вернуть хэширование
            return  hHash;
		}
        // инициализировать имитовставку
        public override void Init(IKey key) 
        {
            // обновить состояние
            base.Init(key);

            // установить размер
            m_nTotal = 0;
        }
        // обновить имитовставку
        public override void Update(byte[] data, int dataOff, int dataLen)
        {
            // обновить состояние
            base.Update(data, dataOff, dataLen);

            // увеличить размер
            m_nTotal += dataLen;
        }
        // завершить имитовставку
        public override int Finish(byte[] buffer, int bufferOff)
        {
			// проверить размер данных
			if (m_nTotal < 9) throw new InvalidDataException();

            // выполнить завершение
            return base.Finish(buffer, bufferOff); 
        }
    }
}
