using Aladdin.Logging;
using PostSharp.Aspects;

namespace Aladdin.CAPI.GOST.NortaVio.GOST28147
{
    ///////////////////////////////////////////////////////////////////////////
    // Implementation of IMITO according to GOST 28147-89 (with key meshing)
    ///////////////////////////////////////////////////////////////////////////
    public class Imito : CAPI.GOST.GOST28147.Imito 
    { 
        // конструктор
        public Imito(string sboxOID, KeyMeshing meshing, byte[] start)
			: base(Tools.GetCipherSBox(sboxOID), start) 
        { this.meshing = meshing;
			// Key meshing in Transform encrypts with this engine on the same S-box as the MAC, so
			// the derived key depends on the chosen S-box.
			this.engine = new CAPI.GOST.GOST28147.BlockEngine(SBox); }

        // инициализация алгоритма
        public override void Init(IKey key)
        { 
            // выполнить инициализацию
            base.Init(key); this.length = 0; 
        }

        // обработать данные
        public override void Transform(byte[] data, int dataOff)
        {
            // выполнить преобразование
            base.Transform(data, dataOff); this.length += BlockSize; 

            // проверить необходимость смены ключа
            if (length % mkLength != 0) return;

            // получить ключ
            byte[] bytes = new byte[32]; IKey key = Key.FromBinary(bytes);

            // установить ключ
            for (int i = 0; i < 8; i++)
            {
                // Serializes each 32-bit key word little-endian, low byte first, so word i fills
                // bytes 4i..4i+3 of the 32-byte key.
                bytes[i * 4 + 0] = (byte)(base.key[i]);
                bytes[i * 4 + 1] = (byte)(base.key[i] >> 8);
                bytes[i * 4 + 2] = (byte)(base.key[i] >> 16);
                bytes[i * 4 + 3] = (byte)(base.key[i] >> 24);
            }

            // изменить ключ
            key = Primitives.KeyMeshing(this.engine, key);
            
            // изменить ключ
            bytes = key.Value;

            // установить ключ
            for(int i = 0; i < 8; i++)
            {
                // Rebuilds the words little-endian, matching the serialization above, so an
                // unchanged key would round-trip to the same words.
                base.key[i] = 
                    (uint)(bytes[i * 4 + 0] | bytes[i * 4 + 1] << 8 | 
                           bytes[i * 4 + 2] << 16 | bytes[i * 4 + 3] << 24);
                // The meshed key is written to both words i and i+8, so the first sixteen entries
                // of the expanded key schedule stay in step with the new key; updating only one
                // half would leave later rounds on the old key.
                base.key[i + 8] = 
                    (uint)(bytes[i * 4 + 0] | bytes[i * 4 + 1] << 8 | 
                           bytes[i * 4 + 2] << 16 | bytes[i * 4 + 3] << 24);
            }
        }

        // длина блока mk
        private const int mkLength = 1024;
        // текущая длина
        private int length;

        // режим смены ключа
        private KeyMeshing meshing; 

        // механизм зашифрования
        private IBlockEngine engine; 
    }

    /////////////////////////////////////////////////////////////////////////////
    // Режим простой замены 
    /////////////////////////////////////////////////////////////////////////////
    internal class EncryptionECB : CAPI.EncryptionECB
    {
        // конструкторы
        public EncryptionECB(IBlockEngine engine, IKey key)
            : base(engine, key) {}
            
        // инициализация алгоритма
        protected override void Init(IKey key)
        { 
            // Resetting the counter here means each Init starts a fresh 1024-byte meshing period;
            // without it, a second message would mesh at a position carried over from the first
            // one.
            base.Init(key); this.length = 0; 
        }

        // обработать данные в режиме простой замены
        protected override IKey BlockTransform(IKey key, 
            byte[] data, int dataOff, byte[] buf, int bufOff)
        {
            // выполнить преобразование
            base.BlockTransform(key, data, dataOff, buf, bufOff);
            
            // увеличить текущую длину
            this.length += BlockSize;
            
            // проверить необходимость преобразования
            if (this.length % mkLength != 0) return key;

            // установить ключ
            key = Primitives.KeyMeshing(BlockEngine, key);

            // поменять ключ
            this.encryption = BlockEngine.GetEncryption(key);

            // вернуть ключ
            return key;
        }

        // длина блока mk
        private const int mkLength = 1024;
        // текущая длина
        private int length;
    }

    /////////////////////////////////////////////////////////////////
    // Режим простой замены 
    /////////////////////////////////////////////////////////////////
    internal class DecryptionECB : CAPI.DecryptionECB
    {
        // конструкторы
        public DecryptionECB(IBlockEngine engine, IKey key)
			: base(engine, key) {}

        // инициализация алгоритма
        protected override void Init(IKey key)
        { 
            // Decryption counts blocks exactly as encryption does, so it must mesh after the same
            // 1024 bytes, e.g. after the 128th 8-byte block. The encryptor is then replaced to use
            // the new key from the next block on.
            base.Init(key); this.length = 0; 
        }
        
        // обработать данные в режиме простой замены
        protected override IKey BlockTransform(IKey key, 
            byte[] data, int dataOff, byte[] buf, int bufOff)
        {
            // выполнить преобразование
            base.BlockTransform(key, data, dataOff, buf, bufOff);
            
            // увеличить текущую длину
            this.length += BlockSize;
            
            // проверить необходимость преобразования
            if (this.length % mkLength != 0) return key;

            // установить ключ
            key = Primitives.KeyMeshing(BlockEngine, key);

            // поменять ключ
            this.decryption = BlockEngine.GetDecryption(key);

            // вернуть ключ
            return key;
        }

        // длина блока mk
        private const int mkLength = 1024;
        // текущая длина
        private int length;
    }
}
