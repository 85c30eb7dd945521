/*
 * Builds public-key parameter lists for two key kinds as arrays of PublicKeyParam, each entry
 * pairing an object identifier string with an ASN.1 value. Both Encode overloads wrap the sizes as
 * Integer and the big numbers as BitString of a set bit width. They append one OctetString entry
 * when z is supplied. The two overloads use separate identifier arcs, ending in .31 and .32.
 */
using System.Diagnostics.CodeAnalysis;

using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using Aladdin.CAPI.STB.STB11762;
using Aladdin.CAPI.STB.Elbezo.STB11762;

///////////////////////////////////////////////////////////////////////////
// Внутренние вспомогательные функции
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.ASN1.STB.Elbezo
{
	/// <summary>
	/// Holds no state; each call builds and returns a new array.
	/// </summary>
	static class Tools
	{
		// Создать параметры открытого ключа
        public static PublicKeyParam[] Encode(
            int l, int r, BigInteger p, BigInteger q, 
            BigInteger a, byte[] h, byte[] z)
        {			
            // Выделить память для параметров 
            PublicKeyParam[] eds = new PublicKeyParam[z != null ? 7 : 6];

            // Закодировать параметры
            BitString P         = new BitString(p, l);
            Integer   R         = new Integer(r); 
            // Q is encoded with width r, while P and A use width l.
            BitString Q         = new BitString(q, r);
            Integer   L         = new Integer(l);
            BitString A         = new BitString(a, l);
            BitString H         = new BitString(h);

            eds[0] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.1", R);
            eds[1] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.2", L);
            eds[2] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.4", P);
            eds[3] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.5", Q);
            eds[4] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.6", A);
            eds[5] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.7", H);

            // The z entry is placed last even though its arc .3 comes before the others, so a
            // reader going by index sees the six fixed entries first.
            if (z != null) { OctetString Z = new OctetString(z); eds[6] = new PublicKeyParam("1.3.6.1.4.1.12656.1.31.3", Z); }
            return eds;
        }

        // Создать параметры открытого ключа
        public static PublicKeyParam[] Encode(
            int l, int r, BigInteger p, BigInteger g, byte[] z)
        {			
            // Выделить память для параметров 
            PublicKeyParam[] eds = new PublicKeyParam[z != null ? 5 : 4];

            // Закодировать параметры
            BitString P         = new BitString(p, l);
            Integer   R         = new Integer(r); 
            // G is encoded with the same l-bit width as P.
            BitString G         = new BitString(g, l);
            Integer   L         = new Integer(l);

            eds[0] = new PublicKeyParam("1.3.6.1.4.1.12656.1.32.1", R);
            eds[1] = new PublicKeyParam("1.3.6.1.4.1.12656.1.32.2", L);
            eds[2] = new PublicKeyParam("1.3.6.1.4.1.12656.1.32.4", P);
            eds[3] = new PublicKeyParam("1.3.6.1.4.1.12656.1.32.5", G);

            if (z != null) { OctetString Z = new OctetString(z); eds[4] = new PublicKeyParam("1.3.6.1.4.1.12656.1.32.3", Z); }
            return eds;
        }
	}
}
