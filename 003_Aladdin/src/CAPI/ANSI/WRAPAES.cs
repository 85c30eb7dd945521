using System;
using System.IO;
using System.Security.Cryptography;
using Aladdin.CAPI;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
	///////////////////////////////////////////////////////////////////////////
	// WrapAES

    public class WrapAES : IKeyWrap
	{
		// construction
		public WrapAES(byte[] iv, int keySize)
		{
			this.iv      = iv;
			this.keySize = keySize;
		}
		public WrapAES(int keySize) : this(DefaultIV, keySize) {}
		public WrapAES(byte[] iv  ) : this(iv, 0) {}
		public WrapAES(           ) : this(0) {}

		// key sizes
		public int  KeySize
		{ 
			get
			{
				// A keySize of 0 means any of 16, 24 or 32 bytes is accepted, and 32 is the
				// reported default.
				if (keySize == 0)
					return  32; // AES-256
				return keySize;
			}
		}
		public int[] KeySizes
		{
			get
			{
				if (keySize != 0) 
					return new int[] { keySize };
				return new int[] {
					// supported encryption key sizes in bytes
					16, 24, 32
				};
			}
		}

		// encryption
		public byte[] EncryptKey(IRand rand, IKey KEK, IKey wrappedKey)
		{
			byte[] wrappedKeyValue = wrappedKey.Value;
            if (wrappedKeyValue == null)
                throw new UnextractableKeyException();
			// Blocks are 64 bits. A zero-length value passes this check, and the result is then
			// just the IV.
			if (wrappedKeyValue.Length % 8 != 0)
				throw new InvalidKeyTypeException();

			// create transform
			IBlockTransform transform = engine.GetEncryption(KEK);
	
			// 2.2.1: wrapping algorithm 
			byte[] B = new byte[16];
			byte[] t = new byte[8];

			// 2.2.1 (1): initialization
			byte[] A = (byte[])iv.Clone();
			// Work on a copy so that the caller's key value is not overwritten by the in-place
			// rounds.
			byte[] R = (byte[])wrappedKeyValue.Clone();

			// 2.2.1 (2): calculate intermediate values
			for (int j=0; j<6; j++)
			{
				for (int i=0; i<R.Length /8; i++)
				{
					// (2.a) calculate t
					uint tv = (uint)(R.Length/8*j + i + 1);
					t[7] = (byte)((tv >>  0) & 0xFF);
					t[6] = (byte)((tv >>  8) & 0xFF);
					t[5] = (byte)((tv >> 16) & 0xFF);
					t[4] = (byte)((tv >> 24) & 0xFF);
			
					// (2.b) concatenate A and Ri, store in B
					Array.Copy(A, 0, B, 0, 8);
					Array.Copy(R, 8*i, B, 8, 8);
			
					// (2.c) encrypt, store in B
					transform.Transform(B, 0, B, 0);
			
					// (2.d) concat MSB(t,B) with LSB(64,B), store in A
					Array.Copy(B, 0, A, 0, 8);
					Array.Copy(B, 8, R, 8*i, 8);
			
					// (2.d) XOR A with t
					for (int ai=0; ai<8; ai++)
						A[ai] ^= t[ai];
				}
			}

			// C[0] = A, C[1..n] = R[1..n]
			byte[][] strings = new byte[2][] { A, R };
            // The output is 8 bytes longer than the key, so a 16-byte key gives 24 bytes.
            return Tools.ArrayConcat(strings);
		}

		// decryption
		public IKey DecryptKey(IKey KEK, byte[] wrappedCEK)
		{
			// At least one integrity block plus one key block, so 16 bytes is the minimum.
			if (((wrappedCEK.Length % 8) != 0) || (wrappedCEK.Length < 16))
				throw new InvalidDataException();
			
			// unwrap
			byte[] A = new byte[8];
			// A receives the recovered integrity value, which must equal the IV for the key to be
			// accepted.
			IKey key = DecryptKey(KEK, wrappedCEK, A);

			// compare with IV
			if (Tools.ArrayEquals(A, iv))
				return key;

			// differs
			throw new InvalidDataException();
		}

		// decrypt with IV
		internal static IKey DecryptKey(IKey KEK, byte[] wrappedCEK, byte[] A)
		{
			if ((wrappedCEK.Length < 16) || ((wrappedCEK.Length % 8) != 0))
				throw new InvalidDataException();
			
			// create transform
			IBlockTransform transform = engine.GetDecryption(KEK);

			// 2.2.2: unwrapping algorithm
			byte[] B = new byte[16];
			byte[] t = new byte[8];
			// R holds only the key blocks, without the leading 8-byte integrity block.
			byte[] R = new byte[wrappedCEK.Length - 8];

			// 2.2.2 (1): initialization			
			Array.Copy(wrappedCEK, 0, A, 0, 8);
			Array.Copy(wrappedCEK, 8, R, 0, wrappedCEK.Length-8);

			// 2.2.2 (2): calculate intermediate values
			for (int j=5; j>=0; j--)
			{
				for (int i=R.Length /8 - 1; i>=0; i--)
				{
					// (2.a) calculate t
					uint tv = (uint)(R.Length/8*j + i + 1);
					t[7] = (byte)((tv >>  0) & 0xFF);
					t[6] = (byte)((tv >>  8) & 0xFF);
					t[5] = (byte)((tv >> 16) & 0xFF);
					t[4] = (byte)((tv >> 24) & 0xFF);

					// (2.b) XOR t with A and concatenate with R[i]
					for (int ai=0; ai<8; ai++)
						A[ai] ^= t[ai];
					Array.Copy(A, 0, B, 0, 8);
					Array.Copy(R, 8*i, B, 8, 8);

					// (2.c) decrypt, store in B
					transform.Transform(B, 0, B, 0);

					// (2.d) MSB(t,B) becomes A, LSB(R,B) becomes next R[i]
					Array.Copy(B, 0, A, 0, 8);
					Array.Copy(B, 8, R, 8*i, 8);
				}
			}

            return Key.FromBinary(R);
		}
		
		// IV and cipher        
		private static readonly byte[] DefaultIV	= 
			new byte[] { 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6 };
        /// <summary>
        /// ECB without padding, so each Transform call processes exactly one 16-byte block B.
        /// </summary>
        private static readonly IBlockCipher cipher = 
			new AES(CipherMode.ECB, PaddingMode.None, null);
	    private static readonly IBlockEngine engine = cipher.BlockEngine;
		
		// key size
		private int keySize;

		// initial vector
		private byte[] iv;
	}
}
