///////////////////////////////////////////////////////////////////////////
// Режим простой замены с зацеплением по счетчику
///////////////////////////////////////////////////////////////////////////

using System;

namespace Aladdin.CAPI.GOST.GOST28147
{
	///////////////////////////////////////////////////////////////////////////
	// Режим гаммирования [1]
	//---------------------------------------------------------------------------
	public class CTR : BlockMode
	{
		///////////////////////////////////////////////////////////////////////////
		// конструктор
		///////////////////////////////////////////////////////////////////////////
		[Aladdin.Logging.PublicAspect]
		public CTR(IBlockEngine engine, IKey key, byte[] iv)
			: base(engine, key)
		{
			// сохранить синхропосылку
			this.iv = (byte[])iv.Clone();
		}
		
		///////////////////////////////////////////////////////////////////////////
		// сформировать начальное значение и распределить ключ
		///////////////////////////////////////////////////////////////////////////
		protected override void Init(IKey key)
		{
			// The encryption transform serves both directions, since output is always keystream
			// xor data. The IV is encrypted in place to give the starting counter, and
			// BlockTransform depends on both being set here.
			encryption = BlockEngine.GetEncryption(key);
			
			// сформировать начальное состояние счетчика
			encryption.Transform(iv, 0, iv, 0);
		}

		///////////////////////////////////////////////////////////////////////////
		// зашифровать блок данных
		///////////////////////////////////////////////////////////////////////////
		protected override IKey BlockTransform
			(IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
		{
			// скопировать входные данные
			byte[] v = new byte[iv.Length];
			// The input is copied first because data and buf may be the same array. Writing the
			// keystream into buf would otherwise destroy the input before the xor.
			Array.Copy(data, dataOff, v, 0, iv.Length);

			// The counter is stepped before it is encrypted, so even the first block uses the
			// stepped counter rather than the encrypted IV itself. The key is returned unchanged,
			// so every block uses the same key.
			Increment(); encryption.Transform(iv, 0, buf, bufOff);
			
			// зашифровать блок данных 
			for(int i = 0; i < iv.Length; i++) buf[bufOff + i] ^= v[i];
			
			// вернуть текущий ключ
			return key;
		}
		
		/// <summary>
		/// Advances the 8-byte counter in place by adding a separate constant to each 32-bit half.
		/// </summary>
		private void Increment()
		{
			UInt32 n1 = 
				((UInt32)iv[0] << 0) | ((UInt32)iv[1] << 8) |
				((UInt32)iv[2] << 16) | ((UInt32)iv[3] << 24);

			UInt32 n2 = 
				((UInt32)iv[4] << 0) | ((UInt32)iv[5] << 8) |
				((UInt32)iv[6] << 16) | ((UInt32)iv[7] << 24);

			// добавить константы к счетчику
			n1 += 0x01010101;
			// n1 wraps modulo 2^32, but n2 is added modulo 2^32-1. A wrapped sum comes out smaller
			// than the constant, so one more is added. Example: n2 = 0xFEFEFEFC gives 0x100000000,
			// which wraps to 0 and becomes 1, equal to 2^32 mod (2^32-1).
			n2 += 0x01010104; if (n2 < 0x01010104) n2++;

			// сохранить счетчик
			iv[0] = (byte)((n1 >> 0) & 0xff);
			// Written back little-endian, so the next Increment and the encryption in
			// BlockTransform read the updated counter.
			iv[1] = (byte)((n1 >> 8) & 0xff);
			iv[2] = (byte)((n1 >> 16) & 0xff);
			iv[3] = (byte)((n1 >> 24) & 0xff);
			iv[4] = (byte)((n2 >> 0) & 0xff);
			iv[5] = (byte)((n2 >> 8) & 0xff);
			iv[6] = (byte)((n2 >> 16) & 0xff);
			iv[7] = (byte)((n2 >> 24) & 0xff);
		}
		
		///////////////////////////////////////////////////////////////////////////
		// зашифровщик и счетчик
		///////////////////////////////////////////////////////////////////////////
		protected IBlockTransform encryption;
		/// <summary>
		/// A private copy of the caller's IV: Init overwrites it with its encrypted value and every
		/// block steps it, while the caller's array stays untouched.
		/// </summary>
		protected byte[] iv;
	}
}
