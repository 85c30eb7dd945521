///////////////////////////////////////////////////////////////////////////
// Блочный шифр BelT (СТБ 34.101.31)
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.BELT
{
	///////////////////////////////////////////////////////////////////////////
	// блочный движок шифра BelT
	///////////////////////////////////////////////////////////////////////////
	public class BlockEngine : IBlockEngine
	{
		// экземпляр движка
		public static readonly BlockEngine Instance = new BlockEngine();

		// параметры и характеристики
		public int   BlockSize { get { return 16; } }
		public int   KeySize   { get { return 32; } }
		public int[] KeySizes  { get { return new int[] { 32 }; } }

		// шифрование/расшифрование блока данных заданным ключом
		public IBlockTransform GetEncryption(IKey key)
		{
			// создать зашифровщик
			return new BlockEncryption(KeyWords(key)); 
		}
		public IBlockTransform GetDecryption(IKey key)
		{
			// создать расшифровщик
			return new BlockDecryption(KeyWords(key));
		}
		// ключ как 8 слов в порядке little-endian
		private static uint[] KeyWords(IKey key)
		{
			// проверить размер ключа
			byte[] value = key.Value; if (value == null) throw new UnextractableKeyException(); 
			if (value.Length != 32) throw new InvalidKeyTypeException();

			uint[] words = new uint[8]; for (int i = 0; i < 8; i++)
			{
				words[i] = (uint)(value[4 * i] | (value[4 * i + 1] << 8) | 
					(value[4 * i + 2] << 16) | (value[4 * i + 3] << 24));
			}
			return words;
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Процедура расшифрования (такты в обратном порядке)
	///////////////////////////////////////////////////////////////////////////
	class BlockDecryption : BlockTransform
	{
		public BlockDecryption(uint[] key) : base(key) {}

		// i-й вызов выполняет такт 9 - i; его ключи начинаются с (1 - n) mod 8 и берутся с конца
		protected override void Round(uint[] key, uint n, uint i, ref uint a, ref uint b, ref uint c, ref uint d)
		{
			uint s = (1 - n) & 7; uint t;
			t = a + key[(s + 6) & 7]; b = b ^ G5(t);
			t = d + key[(s + 5) & 7]; c = c ^ G21(t);
			t = b + key[(s + 4) & 7]; a = a - G13(t);
			t = b + c + key[(s + 3) & 7]; t = G21(t) ^ (9 - i);
			b = b + t;
			c = c - t;
			t = c + key[(s + 2) & 7]; d = d + G13(t);
			t = a + key[(s + 1) & 7]; b = b ^ G21(t);
			t = d + key[s]; c = c ^ G5(t);
		}
		protected override void Perm(ref uint a, ref uint b, ref uint c, ref uint d)
		{
			// новые (a,b,c,d) = старые (c,a,d,b)
			var v = a;
			a = c;
			c = d;
			d = b;
			b = v;
		}	
	}
}
