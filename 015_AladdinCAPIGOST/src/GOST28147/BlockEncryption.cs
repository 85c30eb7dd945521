/*
 * Encrypts one 8-byte block with GOST 28147-89 in simple substitution mode. The constructor turns
 * the 32-byte key into a table of 32 round keys. Transform passes the block through 31 swapping
 * rounds of Primitives.Step and a final round that does not swap. BlockDecryption runs the
 * identical loop over the reversed table to invert it.
 */
using System;

///////////////////////////////////////////////////////////////////////////
// Шифрование в режиме простой замены
//---------------------------------------------------------------------------
namespace Aladdin.CAPI.GOST.GOST28147
{
	class BlockEncryption : IBlockTransform
	{
		///////////////////////////////////////////////////////////////////////////
		// конструктор
		///////////////////////////////////////////////////////////////////////////
		public BlockEncryption(byte[] sbox, IKey key)
		{
			// сохранить таблицу замен
			this.sbox = sbox;

            // сохранить ключ шифрования
			byte[] kv = key.Value; if (kv == null) throw new UnextractableKeyException();
			
			// Slots i, i+8 and i+16 all get key word i, and slot i+24 gets word 7-i, so the rounds
			// use K0..K7 three times and then K7..K0. Example: i = 2 puts K2 into key[2], key[10]
			// and key[18], and K5 into key[26].
			for (int i = 0; i < 8; i++)
			{
				this.key[i] = 
					((UInt32)kv[i*4 + 0] << 0) | ((UInt32)kv[i*4 + 1] << 8) | 
					((UInt32)kv[i*4 + 2] << 16) | ((UInt32)kv[i*4 + 3] << 24);

				this.key[i + 8] = 
					((UInt32)kv[i*4 + 0] << 0) | ((UInt32)kv[i*4 + 1] << 8) | 
					((UInt32)kv[i*4 + 2] << 16) | ((UInt32)kv[i*4 + 3] << 24);

				this.key[i + 16] = 
					((UInt32)kv[i*4 + 0] << 0) | ((UInt32)kv[i*4 + 1] << 8) | 
					((UInt32)kv[i*4 + 2] << 16) | ((UInt32)kv[i*4 + 3] << 24);

				this.key[i + 24] = 
					((UInt32)kv[(7-i)*4 + 0] << 0) | ((UInt32)kv[(7-i)*4 + 1] << 8) |
					((UInt32)kv[(7-i)*4 + 2] << 16) | ((UInt32)kv[(7-i)*4 + 3] << 24);
			}
		}

		///////////////////////////////////////////////////////////////////////////
		// зашифровать блок данных
		///////////////////////////////////////////////////////////////////////////
		public void Transform(
			byte[] src, int srcOff, byte[] dest, int destOff)
		{
			// n1 is taken from bytes 0-3 and n2 from bytes 4-7, both little-endian, matching the
			// layout Transform writes back.
			UInt32 n1 = 
				((UInt32)src[srcOff + 0] << 0) | ((UInt32)src[srcOff + 1] << 8) |
				((UInt32)src[srcOff + 2] << 16) | ((UInt32)src[srcOff + 3] << 24);
			
			UInt32 n2 = 
				((UInt32)src[srcOff + 4] << 0) | ((UInt32)src[srcOff + 5] << 8) |
				((UInt32)src[srcOff + 6] << 16) | ((UInt32)src[srcOff + 7] << 24);

			// 32 цикла зашифрования
			for (int i = 0; i < 31; i++)
			{
				// The old n1 is kept in n because the next line overwrites n1 before the swap
				// moves it into n2.
				UInt32 n = n1; 
                n1 = n2 ^ Primitives.Step(sbox, n1, key[i]);
				n2 = n;
			}

			// зашифровать 2 половину
			n2 ^= Primitives.Step(sbox, n1, key[31]);
			
			// сохранить результат
			dest[destOff + 0] = (byte)((n1 >> 0) & 0xff);
			// The last round leaves the halves unswapped, so n1 fills bytes 0-3 and n2 fills bytes
			// 4-7. Writing happens only after both halves are computed, which makes in-place use
			// with src equal to dest work.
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
		/// Read by every round of Transform and never changed after construction.
		/// </summary>
		private UInt32[] key = new UInt32[32];
	}
}
