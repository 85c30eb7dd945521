/*
 * Encrypts 16-byte blocks with the STB 34.101.31-2011 block cipher; BlockEncryption supplies the
 * round and the word permutation. A static constructor builds four 256-entry tables from the byte
 * table H, and G5, G13 and G21 use them to substitute the bytes of a word and rotate it. Transform
 * unpacks a block into four little-endian words, runs eight keyed rounds with a Perm after each
 * and one extra Perm, then writes the words back. The key is read by index modulo 8, so it must
 * hold at least eight words.
 */
using Aladdin.Logging;

namespace Aladdin.CAPI.STB.BELT
{
/*
 * Алгоритм блочного шифрования.
 * БЕЛАРУСЬ. СТБ 34.101.31-2011.
 * Информационные технологии и безопасность. Алгоритмы шифрования и контроля целостности.
 */
abstract class BlockTransform : IBlockTransform
{
	private static readonly byte[] H; 
	/// <summary>
	/// H1, H2 and H3 hold each H entry shifted left by 5, 13 and 21 bits, and H4 holds it rotated
	/// left by 29 bits, so each substituted byte is already rotated into its place.
	/// </summary>
	private static readonly uint[] H1;
	private static readonly uint[] H2;
	private static readonly uint[] H3;
	private static readonly uint[] H4;
	
	static BlockTransform() 
	{
		H = new byte[] {
			(byte)0xb1,(byte)0x94,(byte)0xba,(byte)0xc8,(byte)0x0a,(byte)0x08,(byte)0xf5,(byte)0x3b,
			(byte)0x36,(byte)0x6d,(byte)0x00,(byte)0x8e,(byte)0x58,(byte)0x4a,(byte)0x5d,(byte)0xe4,
			(byte)0x85,(byte)0x04,(byte)0xfa,(byte)0x9d,(byte)0x1b,(byte)0xb6,(byte)0xc7,(byte)0xac,
			(byte)0x25,(byte)0x2e,(byte)0x72,(byte)0xc2,(byte)0x02,(byte)0xfd,(byte)0xce,(byte)0x0d,
			(byte)0x5b,(byte)0xe3,(byte)0xd6,(byte)0x12,(byte)0x17,(byte)0xb9,(byte)0x61,(byte)0x81,
			(byte)0xfe,(byte)0x67,(byte)0x86,(byte)0xad,(byte)0x71,(byte)0x6b,(byte)0x89,(byte)0x0b,
			(byte)0x5c,(byte)0xb0,(byte)0xc0,(byte)0xff,(byte)0x33,(byte)0xc3,(byte)0x56,(byte)0xb8,
			(byte)0x35,(byte)0xc4,(byte)0x05,(byte)0xae,(byte)0xd8,(byte)0xe0,(byte)0x7f,(byte)0x99,
			(byte)0xe1,(byte)0x2b,(byte)0xdc,(byte)0x1a,(byte)0xe2,(byte)0x82,(byte)0x57,(byte)0xec,
			(byte)0x70,(byte)0x3f,(byte)0xcc,(byte)0xf0,(byte)0x95,(byte)0xee,(byte)0x8d,(byte)0xf1,
			(byte)0xc1,(byte)0xab,(byte)0x76,(byte)0x38,(byte)0x9f,(byte)0xe6,(byte)0x78,(byte)0xca,
			(byte)0xf7,(byte)0xc6,(byte)0xf8,(byte)0x60,(byte)0xd5,(byte)0xbb,(byte)0x9c,(byte)0x4f,
			(byte)0xf3,(byte)0x3c,(byte)0x65,(byte)0x7b,(byte)0x63,(byte)0x7c,(byte)0x30,(byte)0x6a,
			(byte)0xdd,(byte)0x4e,(byte)0xa7,(byte)0x79,(byte)0x9e,(byte)0xb2,(byte)0x3d,(byte)0x31,
			(byte)0x3e,(byte)0x98,(byte)0xb5,(byte)0x6e,(byte)0x27,(byte)0xd3,(byte)0xbc,(byte)0xcf,
			(byte)0x59,(byte)0x1e,(byte)0x18,(byte)0x1f,(byte)0x4c,(byte)0x5a,(byte)0xb7,(byte)0x93,
			(byte)0xe9,(byte)0xde,(byte)0xe7,(byte)0x2c,(byte)0x8f,(byte)0x0c,(byte)0x0f,(byte)0xa6,
			(byte)0x2d,(byte)0xdb,(byte)0x49,(byte)0xf4,(byte)0x6f,(byte)0x73,(byte)0x96,(byte)0x47,
			(byte)0x06,(byte)0x07,(byte)0x53,(byte)0x16,(byte)0xed,(byte)0x24,(byte)0x7a,(byte)0x37,
			(byte)0x39,(byte)0xcb,(byte)0xa3,(byte)0x83,(byte)0x03,(byte)0xa9,(byte)0x8b,(byte)0xf6,
			(byte)0x92,(byte)0xbd,(byte)0x9b,(byte)0x1c,(byte)0xe5,(byte)0xd1,(byte)0x41,(byte)0x01,
			(byte)0x54,(byte)0x45,(byte)0xfb,(byte)0xc9,(byte)0x5e,(byte)0x4d,(byte)0x0e,(byte)0xf2,
			(byte)0x68,(byte)0x20,(byte)0x80,(byte)0xaa,(byte)0x22,(byte)0x7d,(byte)0x64,(byte)0x2f,
			(byte)0x26,(byte)0x87,(byte)0xf9,(byte)0x34,(byte)0x90,(byte)0x40,(byte)0x55,(byte)0x11,
			(byte)0xbe,(byte)0x32,(byte)0x97,(byte)0x13,(byte)0x43,(byte)0xfc,(byte)0x9a,(byte)0x48,
			(byte)0xa0,(byte)0x2a,(byte)0x88,(byte)0x5f,(byte)0x19,(byte)0x4b,(byte)0x09,(byte)0xa1,
			(byte)0x7e,(byte)0xcd,(byte)0xa4,(byte)0xd0,(byte)0x15,(byte)0x44,(byte)0xaf,(byte)0x8c,
			(byte)0xa5,(byte)0x84,(byte)0x50,(byte)0xbf,(byte)0x66,(byte)0xd2,(byte)0xe8,(byte)0x8a,
			(byte)0xa2,(byte)0xd7,(byte)0x46,(byte)0x52,(byte)0x42,(byte)0xa8,(byte)0xdf,(byte)0xb3,
			(byte)0x69,(byte)0x74,(byte)0xc5,(byte)0x51,(byte)0xeb,(byte)0x23,(byte)0x29,(byte)0x21,
			(byte)0xd4,(byte)0xef,(byte)0xd9,(byte)0xb4,(byte)0x3a,(byte)0x62,(byte)0x28,(byte)0x75,
			(byte)0x91,(byte)0x14,(byte)0x10,(byte)0xea,(byte)0x77,(byte)0x6c,(byte)0xda,(byte)0x1d
		};
		H1 = new uint[256];
		H2 = new uint[256];
		H3 = new uint[256];
		H4 = new uint[256];
		for(int i = 0; i < 256; i++)
		{
			H1[i] = (uint)H[i] << 5;
			H2[i] = (uint)H[i] << 13;
			H3[i] = (uint)H[i] << 21;
			// A left shift by 29 keeps only the low three bits of the byte, so the right shift by
			// 3 wraps the high five bits into bits 0-4, which makes this a 32-bit rotation.
			H4[i] = (uint)H[i] << 29; H4[i] |= (uint)H[i] >> 3;
		}
	}

	/// <summary>
	/// Substitutes each byte of t through H and rotates the reassembled word left by 5: byte 0
	/// lands at bits 5-12 through H1, and byte 3 at bits 29-31 and 0-4 through H4.
	/// </summary>
	protected static uint G5(uint t) 
	{ 
		return (H1[t & 0xff] ^ H2[(t >> 8) & 0xff] ^ H3[(t >> 16) & 0xff] ^ H4[t >> 24]);
	}

	/// <summary>
	/// Same as G5 with rotation 13: each byte uses the next table, so byte 3 wraps to H1 because 24
	/// + 13 is 5 modulo 32.
	/// </summary>
	protected static uint G13(uint t)
	{ 
		return (H2[t & 0xff] ^ H3[(t >> 8) & 0xff] ^ H4[(t >> 16) & 0xff] ^ H1[t >> 24]);
	}

	protected static uint G21(uint t) 
	{ 
		return (H3[t & 0xff] ^ H4[(t >> 8) & 0xff] ^ H1[(t >> 16) & 0xff] ^ H2[t >> 24]);
	}

	private uint[] key;

	public BlockTransform(uint[] key)
	{
		this.key = key;
	}

    public void Transform(byte[] data, int dataOff, byte[] buf, int bufOff)
    {
		// dataOff and bufOff each need 16 bytes available, and data and buf may overlap because
		// every input byte is read before any output byte is written.
		uint a = (uint)(data[dataOff    ] | (data[dataOff + 1] << 8) | (data[dataOff + 2] << 16) | (data[dataOff + 3] << 24));
		uint b = (uint)(data[dataOff + 4] | (data[dataOff + 5] << 8) | (data[dataOff + 6] << 16) | (data[dataOff + 7] << 24));
		uint c = (uint)(data[dataOff + 8] | (data[dataOff + 9] << 8) | (data[dataOff +10] << 16) | (data[dataOff +11] << 24));
		uint d = (uint)(data[dataOff +12] | (data[dataOff +13] << 8) | (data[dataOff +14] << 16) | (data[dataOff +15] << 24));
        // Each round uses seven key words in a cycle, so round k starts at index 7(k-1) mod 8,
        // giving 0, 7, 6, ..., 1. Over the eight rounds this walks the eight key words seven times
        // in order.
        Round(key, 0, 1, ref a, ref b, ref c, ref d);//Круг 1
        Perm(ref a, ref b, ref c, ref d);//Такт 1
        Round(key, 7, 2, ref a, ref b, ref c, ref d);//Круг 2
        Perm(ref a, ref b, ref c, ref d);//Такт 2
        Round(key, 6, 3, ref a, ref b, ref c, ref d);//Круг 3
        Perm(ref a, ref b, ref c, ref d);//Такт 3
        Round(key, 5, 4, ref a, ref b, ref c, ref d);//Круг 4
        Perm(ref a, ref b, ref c, ref d);//Такт 4
        Round(key, 4, 5, ref a, ref b, ref c, ref d);//Круг 5
        Perm(ref a, ref b, ref c, ref d);//Такт 5
        Round(key, 3, 6, ref a, ref b, ref c, ref d);//Круг 6
        Perm(ref a, ref b, ref c, ref d);//Такт 6
        Round(key, 2, 7, ref a, ref b, ref c, ref d);//Круг 7
        Perm(ref a, ref b, ref c, ref d);//Такт 7
        Round(key, 1, 8, ref a, ref b, ref c, ref d);//Круг 8
		// With BlockEncryption's Perm, this and the next Perm together send the round-8 words a,
		// b, c, d to buf in the order d, c, b, a.
		Perm(ref a, ref b, ref c, ref d);//Такт 8
		Perm(ref a, ref b, ref c, ref d);//Такт 9
		buf[bufOff    ] = (byte)(a       );
		buf[bufOff + 1] = (byte)(a >>  8 );
		buf[bufOff + 2] = (byte)(a >>  16);
		buf[bufOff + 3] = (byte)(a >>  24);
		buf[bufOff + 4] = (byte)(b       );
		buf[bufOff + 5] = (byte)(b >>  8 );
		buf[bufOff + 6] = (byte)(b >>  16);
		buf[bufOff + 7] = (byte)(b >>  24);
		buf[bufOff + 8] = (byte)(c       );
		buf[bufOff + 9] = (byte)(c >>  8 );
		buf[bufOff +10] = (byte)(c >>  16);
		buf[bufOff +11] = (byte)(c >>  24);
		buf[bufOff +12] = (byte)(d       );
		buf[bufOff +13] = (byte)(d >>  8 );
		buf[bufOff +14] = (byte)(d >>  16);
		buf[bufOff +15] = (byte)(d >>  24);
    }

    /// <summary>
    /// n is the starting key index and i is the round number mixed into the round.
    /// </summary>
    protected abstract void Round(uint[] key, uint n, uint i, ref uint a, ref uint b, ref uint c, ref uint d);
	protected abstract void Perm(ref uint a, ref uint b, ref uint c, ref uint d);
}

//Процедура зашифрования
class BlockEncryption : BlockTransform
{
	public BlockEncryption(uint[] key) : base(key) {}

	protected override void Round(uint[] key, uint n, uint i, ref uint a, ref uint b, ref uint c, ref uint d)
	{
		uint t = 0;
		// After each key use, n advances modulo 8, so it wraps from 7 back to 0.
		t = a + key[n]; b = b ^ G5(t); n = (n + 1) & 7;
		t = d + key[n]; c = c ^ G21(t); n = (n + 1) & 7;
		t = b + key[n]; a = a - G13(t); n = (n + 1) & 7;
		// The round number is XORed into the G21 output, and the same t is added to b and
		// subtracted from c, with arithmetic modulo 2^32.
		t = b + c + key[n]; t = G21(t) ^ i; n = (n + 1) & 7;
		  b = b + t;
		  c = c - t;
		t = c + key[n]; d = d + G13(t); n = ++n & 7;
		t = a + key[n]; b= b ^ G21(t); n = ++n & 7;
		t = d + key[n]; c = c ^ G5(t); n = ++n & 7;
	}
	protected override void Perm(ref uint a, ref uint b, ref uint c, ref uint d)
	{
		// Maps (a,b,c,d) to (b,d,a,c). v keeps the old c because c is overwritten before d
		// receives it.
		var v = c;
		c = a;
		a = b;
		b = d;
		d = v;
	}	
}
}
