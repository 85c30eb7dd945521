using System;

namespace Aladdin.CAPI
{
    /// <summary>
    /// Алгоритм синтезирования ключа PBKDF2 (RFC 2898 PKCS#5).
    /// </summary>
    public class PBKDF2 : IKeyDerive, IAlgorithm
    {
        /// <summary>
        /// Создает класс, реализующий алгоритм PBKDF2. 
        /// </summary>
        /// <param name="prf">Псевдослучайная функция.</param> 
        /// <param name="salt">Синхропосылка.</param> 
        /// <param name="iterations">Число итераций.</param>
        /// <param name="keyLength">Размер ключа по умолчанию (в байтах).</param>
        public PBKDF2(IPRF prf, byte[] salt, int iterations, int keyLength)
        {
            this.prf = prf; this.salt = salt; this.iterations = iterations; this.keyLength = keyLength;
        }
        // размер синтезируемого ключа
        public int DeriveKeySize { get { return keyLength; } }

        // размеры синтезируемого ключа
        public int[] DeriveKeySizes { get { return new int[] { keyLength }; } }

        /// <summary>
        /// Синтезировать ключ заданной длины (в байтах).
        /// </summary>
        public virtual IKey DeriveKey(IKey password, int keySize)
        {
            // проверить возможность извлечения значения ключа
            if (password.Value == null) throw new UnextractableKeyException();

            // определить размер блока
            int hLen = prf.OutputBlockSize; byte[] DK = new byte[keySize];

            // для всех блоков результата
            for (int i = 1, off = 0; off < keySize; i++, off += hLen)
            {
                // U1 = PRF(P, S || INT(i))
                byte[] U = prf.Generate(password, Tools.ArrayConcat(salt, 
                    new byte[] { (byte)(i >> 24), (byte)(i >> 16), (byte)(i >> 8), (byte)i }
                ));
                // T = U1 ^ U2 ^ ... ^ Uc
                byte[] T = (byte[])U.Clone(); for (int k = 1; k < iterations; k++)
                {
                    U = prf.Generate(password, U); for (int j = 0; j < T.Length; j++) T[j] ^= U[j];
                }
                // скопировать блок
                Array.Copy(T, 0, DK, off, System.Math.Min(hLen, keySize - off));
            }
            return Key.FromBinary(DK);
        }
        // псевдослучайная функция, синхропосылка, число итераций и размер ключа
        private IPRF prf; private byte[] salt; private int iterations; private int keyLength;
    }
}
