///////////////////////////////////////////////////////////////////////////
// Режим работы блочного шифра ГОСТ[1]
///////////////////////////////////////////////////////////////////////////

using System;

using Aladdin.Math;

namespace Aladdin.CAPI.GOST.GOST28147
{
	///////////////////////////////////////////////////////////////////////////
	// Блочный шифр ГОСТ 28147
	//---------------------------------------------------------------------------
	public class BlockCipher : Aladdin.CAPI.BlockCipher
	{
		///////////////////////////////////////////////////////////////////////////
		// конструктор
		///////////////////////////////////////////////////////////////////////////
		[Aladdin.Logging.PublicAspect]
		public BlockCipher(byte[] sbox, CipherMode mode, PaddingMode padding, byte[] iv) 
			: 
			base(new BlockEngine(sbox), mode, padding, iv) 
		{
		}

		///////////////////////////////////////////////////////////////////////////
		// методы сlass Algorithm
		///////////////////////////////////////////////////////////////////////////
		public override ITransform GetEncryption(IKey key)
		{
			// механизм зашифрования (расшифрования)
			if (Mode != CipherMode.OFB) return base.GetEncryption(key);

			// создать режим CTR
			ITransform ctr = new CTR(BlockEngine, key, IV);
			
			// нет дополнения
			if (Padding == PaddingMode.None) return ctr;

			// дополнение с завершением
			if (Padding == PaddingMode.PKCS7)
				return new EncryptionPKCS7(ctr);

			// ошибка аргумента
			throw new ArgumentException();
		}
		/// <summary>
		/// Only OFB is redirected here. It is served by the CTR counter mode, so encryption and
		/// decryption both XOR the same keystream, and other modes go to the base class. Each call
		/// starts a fresh counter from IV. Padding must be None or PKCS7; any other value throws
		/// ArgumentException.
		/// </summary>
		public override ITransform GetDecryption(IKey key)
		{
			// механизм зашифрования (расшифрования)
			if (Mode != CipherMode.OFB) return base.GetDecryption(key);
						
			// создать режим CTR
			ITransform ctr = new CTR(BlockEngine, key, IV);
			
			// нет дополнения
			if (Padding == PaddingMode.None) return ctr;

			// дополнение с завершением
			if (Padding == PaddingMode.PKCS7)
				return new DecryptionPKCS7(ctr);
				
			// ошибка аргумента
			throw new ArgumentException();
		}
	}
}
