/*
 * Computes the GOST 28147-89 MAC. Init loads a 32-byte key and the start value, Transform folds
 * each full 8-byte block into the running state with 16 encryption rounds, and Finish zero-pads
 * the tail, applies the short-message rule and copies out the first 4 state bytes. Init must come
 * before Transform and Finish. The key, state and block count are instance fields, so one object
 * serves one computation at a time.
 */
using System;

namespace Aladdin.CAPI.GOST.GOST28147
{
	///////////////////////////////////////////////////////////////////////////
	// Имитовставка ГОСТ 28147-89 (режим выработки имитовставки)
	///////////////////////////////////////////////////////////////////////////
	public class Imito : BlockMac, IHashTransform
	{
		///////////////////////////////////////////////////////////////////////////
		// конструктор
		///////////////////////////////////////////////////////////////////////////
		[Aladdin.Logging.PublicAspect]
		public Imito(byte[] sbox, byte[] start)
		{
			// сохранить таблицу замен и начальное значение
			this.sbox = sbox; this.start = start; Construct(this);
		}

		///////////////////////////////////////////////////////////////////////////
		// параметры и характеристики
		///////////////////////////////////////////////////////////////////////////
		public byte[] SBox { get { return sbox; } }
		public int BlockSize { get { return 8; } }
		public override int HashSize { get { return 4; } }
		/// <summary>
		/// 32 bytes give the eight 32-bit key words read in Init; a shorter key value makes Init
		/// index past its end.
		/// </summary>
		public override int KeySize { get { return 32; } }

		///////////////////////////////////////////////////////////////////////////
		// инициализация алгоритма
		///////////////////////////////////////////////////////////////////////////
		public override void Init(IKey key)
		{
			// получить значение ключа
			byte[] kv = key.Value; if (kv == null) throw new UnextractableKeyException();

			// 16 циклов: K0..K7 дважды
			for (int i = 0; i < 8; i++)
			{
				// Each word is little-endian, so key bytes 01 02 03 04 become 0x04030201; the same
				// word fills slots i and i+8, giving the 16-round schedule K0..K7, K0..K7.
				this.key[i] = this.key[i + 8] = 
					((UInt32)kv[i*4 + 0] << 0) | ((UInt32)kv[i*4 + 1] << 8) | 
					((UInt32)kv[i*4 + 2] << 16) | ((UInt32)kv[i*4 + 3] << 24);
			}
			// установить начальное значение
			if (start != null) Array.Copy(start, 0, state, 0, 8); 
			else Array.Clear(state, 0, 8); 
			
			// Resetting blocks here makes the short-message check in Finish count only blocks
			// processed since this Init.
			base.Init(key); blocks = 0; 
		}

		///////////////////////////////////////////////////////////////////////////
		// обработать блок данных
		///////////////////////////////////////////////////////////////////////////
		public virtual void Transform(byte[] data, int dataOff)
		{
			// сложить блок с текущим значением
			for (int i = 0; i < 8; i++) state[i] ^= data[dataOff + i];

			// The state splits into two little-endian halves: n1 from bytes 0-3 and n2 from bytes
			// 4-7.
			UInt32 n1 = 
				((UInt32)state[0] << 0) | ((UInt32)state[1] << 8) |
				((UInt32)state[2] << 16) | ((UInt32)state[3] << 24);
			UInt32 n2 = 
				((UInt32)state[4] << 0) | ((UInt32)state[5] << 8) |
				((UInt32)state[6] << 16) | ((UInt32)state[7] << 24);

			// 16 циклов зашифрования
			for (int i = 0; i < 16; i++)
			{
				// One Feistel round: the new n1 is n2 XOR Step of the old n1 with the round key,
				// and the old n1 becomes n2; no swap follows the last round.
				UInt32 n = n1; n1 = n2 ^ Primitives.Step(sbox, n1, key[i]); n2 = n;
			}
			// сохранить результат
			for (int i = 0; i < 4; i++)
			{
				state[i] = (byte)(n1 >> (8 * i)); state[i + 4] = (byte)(n2 >> (8 * i));
			}
			blocks++; 
		}

		///////////////////////////////////////////////////////////////////////////
		// завершить вычисление
		///////////////////////////////////////////////////////////////////////////
		public int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff)
		{
			// дополнить последний блок нулями
			if (dataLen > 0)
			{
				// dataLen must not exceed 8; for 3 bytes the copy fills bytes 0-2 and bytes 3-7
				// stay zero.
				byte[] last = new byte[8]; Array.Copy(data, dataOff, last, 0, dataLen); 

				// сообщение короче блока дополняется нулевым блоком
				Transform(last, 0); if (blocks == 1 && dataLen < 8) Transform(new byte[8], 0);
			}
			// вернуть имитовставку
			Array.Copy(state, 0, buf, bufOff, HashSize); return HashSize;
		}

		///////////////////////////////////////////////////////////////////////////
		// таблица замен, начальное значение, ключ и состояние
		///////////////////////////////////////////////////////////////////////////
		private byte[] sbox; private byte[] start; 
		protected UInt32[] key = new UInt32[16];
		/// <summary>
		/// state holds the running 8-byte value seeded by Init; blocks counts Transform calls.
		/// </summary>
		private byte[] state = new byte[8]; private int blocks;
	}
}
