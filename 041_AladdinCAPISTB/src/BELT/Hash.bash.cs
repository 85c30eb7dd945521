/*
 * Computes a 32-byte hash over 32-byte blocks, using BlockEngine's block cipher as the compression
 * step. Init must run first: it clears the 16-byte sum S, loads a fixed starting value into H and
 * zeroes the bit counter L. Transform folds one block into H and S, and Finish hashes the padded
 * tail and then a block that holds the length and S.
 */
using System;

namespace Aladdin.CAPI.STB.BELT
{
    public class Hash : BlockHash, IHashTransform
    {
        public Hash()
        {
            S = new byte[16]; H = new byte[32];

            base.Construct(this);
        }

        // длина блока
        public override int BlockSize { get { return 32; } }
        // длина хэш-кода
        public override int HashSize { get { return 32; } }

        // инициализация алгоритма
        public override void Init()
        {
            // выполнить инициализацию базового класса
            base.Init();

            // сбросить внутреннее состояние
            for (int i = 0; i < S.Length; i++) S[i] = 0;
            // H starts from the first 32 bytes of the BelT substitution table.
            Array.Copy(new byte[] {
                0xB1, 0x94, 0xBA, 0xC8, 0x0A, 0x08, 0xF5, 0x3B, 0x36, 0x6D, 0x00, 0x8E, 0x58, 0x4A, 0x5D, 0xE4,
                0x85, 0x04, 0xFA, 0x9D, 0x1B, 0xB6, 0xC7, 0xAC, 0x25, 0x2E, 0x72, 0xC2, 0x02, 0xFD, 0xCE, 0x0D }, H, 32);
            // L counts message bits, and each Transform adds 256, the bit size of one block.
            L = 0;
        }

        // выработка очередного значения
        public void Transform(byte[] data, int dataOff)
        {
            // скопировать ключ
            byte[] k = new byte[32];
            Array.Copy(data, dataOff, k, 0, 32);

            // выделить буфера
            byte[] t1 = new byte[32], t2 = new byte[32];

            // выполнить обработку блока
            L += 0x100;
            // The XOR of the two halves of H is encrypted under the data block itself, used as the
            // key.
            for (int i = 0; i < 16; i++) t1[i] = (byte)(H[i] ^ H[i + 16]);
            BlockEngine.Instance.GetEncryption(Key.FromBinary(k)).Transform(t1, 0, t2, 0);
            // t1 gets the result XORed with its input, and t2 gets the bitwise complement of t1,
            // since XOR with -1 flips every bit.
            for (int i = 0; i < 16; i++) { t1[i] ^= t2[i]; t2[i] = (byte)(t1[i] ^ -1); }
            // The two new keys are built from the old H before H is overwritten below; swapping
            // this order would mix old and new state.
            Array.Copy(H, 16, t1, 16, 16);
            Array.Copy(H, 0, t2, 16, 16);
            // S accumulates the same 16 bytes in every block and is hashed at the end.
            for (int i = 0; i < 16; i++) S[i] ^= t1[i];
            BlockEngine.Instance.GetEncryption(Key.FromBinary(t1)).Transform(data, dataOff, H, 0);
            // Each half of H becomes the encryption of a data half, XORed with that plaintext
            // half.
            for (int i = 0; i < 16; i++) H[i] ^= data[dataOff + i];
            BlockEngine.Instance.GetEncryption(Key.FromBinary(t2)).Transform(
                data, dataOff + 16, H, 16);
            for (int i = 0; i < 16; i++) H[i + 16] ^= data[dataOff + i + 16];
        }

        // завершение алгоритма
        public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
        {
            // выполнить дополнение
            byte[] last = new byte[32];
            // The tail is zero-padded to 32 bytes and processed; an empty message has no block.
            Array.Copy(data, dataOff, last, 0, dataLen);
            for (int i = dataLen; i < 32; i++) last[i] = 0;
            if (dataLen != 0) Transform(last, 0);

            // задать длину сообщения
            if (dataLen != 0) L -= (ulong)((32 - dataLen) * 8);
            // With a 5-byte tail, the padded Transform adds 256 and the line above subtracts 216,
            // so L grows by 40. L is then written little-endian into bytes 0 to 7.
            last[0] = (byte)(L >> 0); last[1] = (byte)(L >> 8);
            last[2] = (byte)(L >> 16); last[3] = (byte)(L >> 24);
            last[4] = (byte)(L >> 32); last[5] = (byte)(L >> 40);
            last[6] = (byte)(L >> 48); last[7] = (byte)(L >> 56);
            for (int i = 8; i < 16; i++) last[i] = 0;
            Array.Copy(S, 0, last, 16, 16);
            Transform(last, 0);
            // This reverses the 256 added by the length block's Transform.
            L -= 0x100;

            // скопировать результат
            Array.Copy(H, 0, buf, bufOff, 32);

            // вернуть размер элемента
            return 32;
        }

        // значения
        private byte[] S, H; private ulong L;
    }
}
