/*
 * Provides the GOST 28147-89 round function that both block transforms call. Step adds the round
 * key to a half modulo 2^32, passes each 4-bit nibble through its own 16-entry row of sbox, and
 * rotates the result left by 11.
 */
using System;

namespace Aladdin.CAPI.GOST.GOST28147
{
	static class Primitives
	{
		///////////////////////////////////////////////////////////////////////////
		// шаг однократного шифрования (расшифрования) 
		///////////////////////////////////////////////////////////////////////////
        public static UInt32 Step(byte[] sbox, UInt32 n1, UInt32 key)
		{
			UInt32 d = key + n1; UInt32 z = 0;

			// Example: d = 0x12345678 looks up sbox[8] for nibble 0 and sbox[16 + 7] for nibble 1.
			// sbox therefore needs 128 entries, and each entry must fit in 4 bits so it stays
			// inside its own nibble.
			z += sbox[(d >> 0) & 15];
			z += (UInt32)sbox[16 + ((d >> 4) & 15)] << 4;
			z += (UInt32)sbox[32 + ((d >> 8) & 15)] << 8;
			z += (UInt32)sbox[48 + ((d >> 12) & 15)] << 12;
			z += (UInt32)sbox[64 + ((d >> 16) & 15)] << 16;
			z += (UInt32)sbox[80 + ((d >> 20) & 15)] << 20;
			z += (UInt32)sbox[96 + ((d >> 24) & 15)] << 24;
			z += (UInt32)sbox[112 + ((d >> 28) & 15)] << 28;

			return (z << 11) | (z >> 21);
		}
	}
}
