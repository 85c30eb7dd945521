#region Using directives

using System;
using System.Security.Cryptography;

#endregion
namespace Aladdin.CAPI
{
    /// <summary>
    /// Класс, реализующий алгоритм синтезирования ключа согласно PKCS#12.
    /// </summary>
    /// 
    public class PBKDFPKCS12 : IKeyDerive, IAlgorithm
    {
        /// <summary>
        /// Создает класс, реализующий алгоритм PKCS12 синтезирования ключа из
        /// пароля.
        /// </summary>
        /// 
        /// <param name="hashAlgorithm"> алгоритм хэширования </param>
        /// <param name="salt"> синхропосылка </param>
        /// <param name="iterations"> число итераций (≥ 1) </param>
        /// <param name="id"> 1 - Ключ, 2 - IV, 3 - MАС </param> 
        public PBKDFPKCS12(IHash hashAlgorithm, byte[] salt, int iterations, byte id)
        {
			this.hashAlgorithm = hashAlgorithm;
			this.salt          = salt;
			this.iterations    = iterations;
			this.id            = id;
        }

        /// <summary>
        /// Алгоритм хэширования.
        /// </summary>
        /// 
        private IHash hashAlgorithm;

        /// <summary>
        /// Синхропосылка.
        /// </summary>
        /// 
        private byte[] salt;

        /// <summary>
        /// Число итераций.
        /// </summary>
        /// 
        private int iterations;

        /// <summary>
        /// Идентификатор.
        /// </summary>
        /// 
        private byte id;
        #region IKeyDerive Members

        /// <summary>
        /// Размер синтезируемого ключа.
        /// </summary>
        /// 
        public int DeriveKeySize { get { return -1; } }

        /// <summary>
        /// Размеры синтезируемого ключа.
        /// </summary>
        /// 
        public int[] DeriveKeySizes { get { return new int[0]; } }

        /// <summary>
        /// Метод, реализующий синтезирование ключа заданной длины.
        /// </summary>
        /// 
        /// <param name="password">пароль</param>
        /// <param name="keySize">длина</param>
        /// 
        /// <returns> синтезированный ключ </returns> 
        public IKey DeriveKey(IKey password, int keySize)
        {
			// проверить возможность извлечения значения ключа
			if (password != null && password.Value == null)
				throw new UnextractableKeyException(); 

			// определить размеры 
			int hLen = hashAlgorithm.HashSize; int vLen = hashAlgorithm.BlockSize;

			// создать результирующий массив
			byte[] kDataI = new byte[keySize];

			// создать массив для формирования D
			byte[] D = new byte[vLen]; for (int i = 0; i < D.Length; i++) D[i] = id;

			// создать массив с синхропосылкой 
			byte[] S = new byte[0];

			// создать массив с паролем
			byte[] P = new byte[0];

			// сформировать массив с синхропосылкой
			if (salt != null && salt.Length > 0)
			{
				// The salt is repeated up to the next multiple of vLen. For example, an 8-byte
				// salt with vLen 64 fills 64 bytes. A null or empty salt leaves S empty.
				S = new byte[vLen * ((salt.Length + vLen - 1) / vLen)]; 

				for (int i = 0; i < S.Length; i++) 
					S[i] = salt[i % salt.Length];
			}
				
			// сформировать массив с паролем
			if (password != null && password.Value.Length > 0)
			{
				// The password is padded the same way. A null or empty password leaves P empty.
				P = new byte[vLen * ((password.Value.Length + vLen - 1) / vLen)]; 
		
				for (int i = 0; i < P.Length; i++) 
					P[i] = password.Value[i % password.Value.Length];
			}

			// объединить в рабочий массив
			byte[] I = Tools.ArrayConcat(S, P);

			// выполнить цикл
			for (int i = 1; i <= (keySize + hLen - 1) / hLen; i++)
			{
				// создать результирующий массив для хеширования
				byte[] ai = new byte[hLen]; byte[] B = new byte[vLen];

				// шаг 1
				hashAlgorithm.Init(); hashAlgorithm.Update(D, 0, D.Length); hashAlgorithm.Update(I, 0, I.Length);
					
				// The last round copies only the bytes still needed. For example, keySize 40 with
				// hLen 32 takes two rounds, and the second copies 8 bytes.
				hashAlgorithm.Finish(ai, 0);

				// шаг 2
				for (int k = 1; k < iterations; k++) 
				{
					// With iterations of 1 or less, only the hash from step 1 is used.
					hashAlgorithm.Init(); hashAlgorithm.Update(ai, 0, ai.Length); hashAlgorithm.Finish(ai, 0);
				}

				// B is ai repeated until it fills the vLen-byte block.
				for (int k = 0; k < B.Length; k++) 
					B[k] = ai[k % ai.Length];

				// шаг 3
				for (int j = 0; j < I.Length; j += vLen)
				{
					// Step 3 adds B + 1 to each vLen-byte block of I, read as a big-endian number;
					// the + 1 starts the carry. For example, last bytes 0xFF and 0x00 give 0x100,
					// so 0x00 is stored and 1 carries on.
					int c = (B[B.Length - 1] & 0xFF) + (I[j + B.Length - 1] & 0xFF) + 1;

					I[j + B.Length - 1] = (byte)c; c >>= 8;

					for (int k = B.Length - 2; k >= 0; k--)
					{
						c += (B[k] & 0xFF) + (I[j + k] & 0xFF); 

						I[j + k] = (byte)c;    c >>= 8;
					}
				}
									 						
				// скопировать первые LSB(ai) байт ai полученной гаммы 
				if (ai.Length > kDataI.Length - (i - 1) * hLen)
					Array.Copy(ai, 0, kDataI, (i - 1) * hLen, kDataI.Length - (i - 1) * hLen); 
				else
					Array.Copy(ai, 0, kDataI, (i - 1) * hLen, ai.Length);
			}

			// вернуть результат
			return Key.FromBinary(kDataI);
        }
        #endregion 
    }
}
