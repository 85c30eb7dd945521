/*
 * Decrypts one 8-byte block with GOST 28147-89 in simple substitution mode. The constructor
 * expands the 32-byte key into a table of 32 round keys. Transform then runs 32 rounds of
 * Primitives.Step over the stored substitution table. The table holds the encryption order
 * reversed, so the same round loop that BlockEncryption uses undoes it.
 */
using System;

///////////////////////////////////////////////////////////////////////////
// Расшифрование в режиме простой замены
//---------------------------------------------------------------------------
namespace Aladdin.CAPI.GOST.GOST28147
{
	class BlockDecryption : IBlockTransform
	{
		///////////////////////////////////////////////////////////////////////////
		// конструктор
		///////////////////////////////////////////////////////////////////////////
		public BlockDecryption(byte[] sbox, IKey key)
		{
			// сохранить таблицу замен
			this.sbox = sbox;

			// сохранить ключ расшифрования
			byte[] kv = key.Value; if (kv == null) throw new UnextractableKeyException();
			
			// Each key word i is read little-endian from bytes 4*i..4*i+3, so kv must hold at
			// least 32 bytes, or an IndexOutOfRangeException is thrown. Slot i gets word i, and
			// slots i+8, i+16 and i+24 get word 7-i, giving the round order K0..K7 and then K7..K0
			// three times. Example: i = 0 sets key[0] = K0 and key[8] = key[16] = key[24] = K7.
			for (int i = 0; i < 8; i++)
			{
				this.key[i] = 
					((uint)kv[i*4 + 0] << 0) | ((UInt32)kv[i*4 + 1] << 8) | 
					((uint)kv[i*4 + 2] << 16) | ((UInt32)kv[i*4 + 3] << 24);

				this.key[i + 8] = 
					((UInt32)kv[(7-i)*4 + 0] << 0) | ((UInt32)kv[(7-i)*4 + 1] << 8) |
					((UInt32)kv[(7-i)*4 + 2] << 16) | ((UInt32)kv[(7-i)*4 + 3] << 24);

				this.key[i + 16] =
					((UInt32)kv[(7-i)*4 + 0] << 0) | ((UInt32)kv[(7-i)*4 + 1] << 8) |
					((UInt32)kv[(7-i)*4 + 2] << 16) | ((UInt32)kv[(7-i)*4 + 3] << 24);

				this.key[i + 24] =
					((UInt32)kv[(7-i)*4 + 0] << 0) | ((UInt32)kv[(7-i)*4 + 1] << 8) |
					((UInt32)kv[(7-i)*4 + 2] << 16) | ((UInt32)kv[(7-i)*4 + 3] << 24);
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// расшифровать блок данных
		///////////////////////////////////////////////////////////////////////////
		public void Transform(
			byte[] src, int srcOff, byte[] dest, int destOff)
		{
			// Bytes 0-3 form n1 and bytes 4-7 form n2, each little-endian.
			UInt32 n1 = 
				((UInt32)src[srcOff + 0] << 0) | ((UInt32)src[srcOff + 1] << 8) |
				((UInt32)src[srcOff + 2] << 16) | ((UInt32)src[srcOff + 3] << 24);

			UInt32 n2 = 
				((UInt32)src[srcOff + 4] << 0) | ((UInt32)src[srcOff + 5] << 8) |
				((UInt32)src[srcOff + 6] << 16) | ((UInt32)src[srcOff + 7] << 24);

			// 32 цикла расшифрования
			for (int i = 0; i < 31; i++)
			{
				// n saves the old n1 before it is overwritten. It then becomes the new n2, which
				// swaps the halves after each of the first 31 rounds.
				UInt32 n = n1; 
                n1 = n2 ^ Primitives.Step(sbox, n1, key[i]);
				n2 = n;
			}

			// расшифровать 2 половину 
			n2 ^= Primitives.Step(sbox, n1, key[31]);

			// сохранить результат
			dest[destOff + 0] = (byte)((n1 >> 0) & 0xff);
			// The halves go out in the same little-endian layout they were read in. src and dest
			// may be the same array, because the whole block already sits in n1 and n2 before any
			// byte is written.
			dest[destOff + 1] = (byte)((n1 >> 8) & 0xff);
			dest[destOff + 2] = (byte)((n1 >> 16) & 0xff);
			dest[destOff + 3] = (byte)((n1 >> 24) & 0xff);
			dest[destOff + 4] = (byte)((n2 >> 0) & 0xff);
			dest[destOff + 5] = (byte)((n2 >> 8) & 0xff);
			dest[destOff + 6] = (byte)((n2 >> 16) & 0xff);
			dest[destOff + 7] = (byte)((n2 >> 24) & 0xff);
		}

		///////////////////////////////////////////////////////////////////////////
		// таблица замен и ключ
		///////////////////////////////////////////////////////////////////////////
		private byte[] sbox;
		/// <summary>
		/// Filled once by the constructor and only read afterwards, so one instance can transform
		/// any number of blocks in turn.
		/// </summary>
		private UInt32[] key = new UInt32[32];
	}
}
