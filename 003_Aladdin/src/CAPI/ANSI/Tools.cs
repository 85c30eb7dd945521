using System;
using System.IO;

using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ANSI.X942;

namespace Aladdin.CAPI.ANSI
{
	///////////////////////////////////////////////////////////////////////
	// Служебные функции
	///////////////////////////////////////////////////////////////////////
	internal static class Tools
	{
		// операции над массивами (Aladdin.CAPI.Tools)
		public static T[] ArrayConcat<T>(params T[][] arrays) { return CAPI.Tools.ArrayConcat(arrays); }
		public static bool ArrayEquals<T>(T[] arr1, T[] arr2) { return CAPI.Tools.ArrayEquals(arr1, arr2); }
		public static bool ArrayEquals<T>(T[] arr1, int off1, T[] arr2, int off2, int len) 
		{ 
			return CAPI.Tools.ArrayEquals(arr1, off1, arr2, off2, len); 
		}
		// ОСП - октет-строка примитив
		public static byte[] I2OSP(BigInteger x, int xLen)
		{
            // Left-pads the unsigned big-endian bytes of x with zeros to exactly xLen octets; e.g.
            // x = 0x1234 with xLen = 4 gives 00 00 12 34. A value needing more than xLen octets is
            // rejected.
            byte[] X = new byte[xLen]; byte[] Z = x.ToByteArrayU();
			if (Z.Length > xLen) throw new InvalidDataException();
			Array.Copy(Z, 0, X, X.Length - Z.Length, Z.Length);
            return X;
		}

		// Кодирование сообщения для шифрования - PKCS #1 (v1.5)
		public static byte[] EncodeEME_PKCS1(
			IRand rand, byte[] data, int k)
		{
			// проверить длину открытого текста
			if (data.Length > k - 11) throw new InvalidDataException();
			
			// кодировать открытый текст
			byte[] separator = new byte[k]; separator[0] = 0x00; separator[1] = 0x02;
			// Fills k - data.Length - 3 random octets starting at index 2, leaving room for the
			// leading 00 02, the zero separator and the data. The loop below redraws any zero
			// octet, because a zero inside the padding would end it early when decoding.
			rand.Generate(separator, 2, k - data.Length - 3);
			for (int i = 2; i < k - data.Length - 1; i++) {
				while (separator[i] == 0x00) rand.Generate(separator, i, 1);
			}
			Array.Copy(data, 0, separator, k - data.Length, data.Length);
			separator[k - data.Length - 1] = 0x00;
            return separator;
		}

		// Декодирование сообщения для шифрования - PKCS #1 (v1.5)
		public static byte[] DecodeEME_PKCS1(byte[] encoded)
		{
			// проверить формат блока
			if (encoded[0] != 0x00 || 
				encoded[1] != 0x02) throw new InvalidDataException();
			
			// пропустить все случайные байты
			int index = 2; while (index < encoded.Length && encoded[index] != 0x00) index++;
			// No zero separator was found after the random padding, so the block cannot be split
			// into padding and message.
			if (index == encoded.Length) throw new InvalidDataException();

			// вернуть декодированное сообщение
			byte[] data = new byte[encoded.Length - index - 1];
			// The message is everything after the first zero octet that follows the 00 02 header;
			// the decoder does not check that the padding is at least eight octets long.
			Array.Copy(encoded, index + 1, data, 0, data.Length);
			return data;
		}

		// Кодирование сообщения - PKCS #1 (v1.5)
		public static byte[] EncodeEMSA_PKCS1(byte[] data, int emLen)
		{
			// проверить длину открытого текста
			if (data.Length > emLen - 11) throw new InvalidDataException();
			
			// кодировать открытый текст
			byte[] EM = new byte[emLen]; EM[0] = 0x00; EM[1] = 0x01;
			// Block-type 01 padding is all 0xFF octets, which makes the encoding deterministic.
			// With k = 128 and 35 data octets, indexes 2 to 91 hold 0xFF, index 92 holds 00 and
			// the data starts at 93.
			for (int i = 2; i < emLen - data.Length - 1; i++) {
				EM[i] = 0xFF;
			}
			Array.Copy(data, 0, EM, emLen - data.Length, data.Length);
			EM[emLen - data.Length - 1] = 0x00;
            return EM;
		}

		// Кодирование сообщения - OAEP
		public static byte[] EncodeEME_OAEP(IHash hashAlgorithm, IMGF maskAlgorithm,
			byte[] label, IRand rand, byte[] data, int k)
		{
			int hLen = hashAlgorithm.HashSize;
			byte[] EM = new byte[k];
			// The block is 00 || maskedSeed (hLen) || maskedDB (k - hLen - 1). DB must hold lHash,
			// at least an empty PS, the 01 octet and the data, so the data can be at most k -
			// 2*hLen - 2 octets long.
			if (data.Length > k - 2 * hLen - 2) throw new InvalidDataException();
			// H(label)
			byte[] lHash = Crypto.HashData(hashAlgorithm, label, 0, label.Length);
			// PS (padding string)
			byte[] PS = new byte[k - data.Length - 2 * hLen - 2];
			// Y
			EM[0] = 0x00;
			// DB = lHash || PS || 01 || data, which is exactly k - hLen - 1 octets long. The
			// masking steps below depend on that length.
			byte[] DB = Aladdin.CAPI.Tools.ArrayConcat(lHash, PS, new byte[] { 0x01}, data);
			byte[] seed = new byte[hLen]; rand.Generate(seed, 0, hLen);
			// получить dbMask
            maskAlgorithm.Generate(seed, EM, 1 + hLen, k - hLen - 1);
			// получить maskedDB
			for (int i = 0; i < k - hLen - 1; i++) DB[i] ^= EM[1 + hLen + i];
			// записать maskedDB
			Array.Copy(DB, 0, EM, 1 + hLen, k - hLen - 1);
			// получить seedMask
			maskAlgorithm.Generate(DB, EM, 1, hLen);
			// получить maskedSeed
			for (int i = 0; i < hLen; i++) EM[1 + i] ^= seed[i];
			return EM;
		}

		// Декодирование сообщения - OAEP
		public static byte[] DecodeEME_OAEP(IHash hashAlgorithm, IMGF maskAlgorithm,
			byte[] label, byte[] encoded)
		{
			if (encoded[0] != 0x00) throw new InvalidDataException();
			int hLen = hashAlgorithm.HashSize;
			int k = encoded.Length;
			// H(label)
			byte[] lHash = Crypto.HashData(hashAlgorithm, label, 0, label.Length);
			// DB
			byte[] DB = new byte[k - hLen - 1];
			Array.Copy(encoded, 1 + hLen, DB, 0, k - hLen - 1);
			// seedMask
			byte[] seedMask = new byte[hLen];
			maskAlgorithm.Generate(DB, seedMask, 0, hLen);
			// извлечь seed
			for (int i = 0; i < hLen; i++) seedMask[i] ^= encoded[1 + i];
			// dbMask
			maskAlgorithm.Generate(seedMask, DB, 0, k - hLen - 1);
			// извлечь DB
			for (int i = 0; i < k - hLen - 1; i++) DB[i] ^= encoded[1 + hLen + i];
			// проверить префикс lHash
			if (!Aladdin.CAPI.Tools.ArrayEquals(DB, 0, lHash, 0, hLen)) throw new InvalidDataException();
			// проверить PS и разделитель
			int index = hLen;
			while (index < k - hLen - 1 && DB[index] == 0) index++;
			// After lHash, DB must hold a run of zero octets followed by 01. Reaching the end of
			// DB, or finding any other octet there, means the padding is invalid.
			if (index == k - hLen - 1 || DB[index] != 0x01) throw new InvalidDataException();
			// записать результат
			byte[] data = new byte[k - hLen - index - 2];
			Array.Copy(DB, index + 1, data, 0, data.Length);
			return data;
		}

		// кодирование подписи - PSS
		public static byte[] EncodeEMSA_PSS(IMGF maskAlgorithm, byte trailerField,
			int emBits, byte[] salt, byte[] H)
		{
			int hLen = H.Length, sLen = salt.Length;
			int emLen = (emBits + 7) / 8;
			// PSS layout: DB = padding || 01 || salt of length emLen - hLen - 1, then H, then the
			// trailer octet. This requires emLen >= hLen + sLen + 2.
			byte[] padding = new byte[emLen - sLen - hLen - 2]; // нуль-октеты
			byte[] DB = new byte[emLen]; // блок данных перед маскированием
			// получить блок данных перед маскированием
			byte[] M2 = Aladdin.CAPI.Tools.ArrayConcat(padding, new byte[] { 0x01}, salt);
			// получить маску
			maskAlgorithm.Generate(H, DB, 0, emLen - hLen - 1);
			// записать H в закодированные данные
			Array.Copy(H, 0, DB, emLen - hLen - 1, hLen);
			// получить результат
			for (int i = 0; i < emLen - hLen - 1; i++) DB[i] ^= M2[i];
			// уничтожить биты идущие за последним битом емкости модуля
			if (emBits % 8 != 0) DB[0] &= (byte)((1 << (emBits % 8)) - 1);
			// вставить TrailerField
			DB[emLen - 1] = trailerField;
            return DB;
		}

		// проверка подписи - PSS
		public static bool DecodeEMSA_PSS(IMGF maskAlgorithm, byte trailerField,
			byte[] encoded, int emBits, byte[] salt, byte[] H)
		{
			// проверить наличие неиспользуемых битов
			if (emBits % 8 != 0 && (encoded[0] & ~((1 << (emBits % 8)) - 1)) != 0)
				return false;
			// проверить последний октет
			int emLen = (emBits + 7) / 8;
            // The caller's H array is overwritten with the hash taken from the block, so the
            // caller must compare it with the expected hash afterwards. The salt array is filled
            // the same way.
            if (encoded[emLen - 1] != trailerField) return false;
			// записать H из закодированных данных
			int hLen = H.Length, sLen = salt.Length;
			Array.Copy(encoded, emLen - hLen - 1, H, 0, hLen);
			// получить блок данных перед маскированием
			byte[] DB = new byte[emLen - hLen - 1];
			maskAlgorithm.Generate(H, DB, 0, emLen - hLen - 1);
			for (int i = 0; i < emLen - hLen - 1; i++) DB[i] ^= encoded[i];
			// уничтожить биты идущие за последним битом емкости модуля
			if (emBits % 8 != 0) DB[0] &= (byte)((1 << (emBits % 8)) - 1);
			// проверить незначащие биты
			for (int i = 0; i < emLen - hLen - sLen - 2; i++) if (DB[i] != 0x00) return false;
			// проверить разделитель
			if (DB[emLen - hLen - sLen - 2] != 0x01) return false;
			// извлечь salt
			Array.Copy(DB, emLen - sLen - hLen - 1, salt, 0, sLen);
			return true;
		}

		// Вычисление ключа шифрования ключа - DH по ANSI X9.42
		public static byte[] CalculateDHKEK(
			AlgorithmIdentifier wrapParameters, IHash hashAlgorithm,
			byte[] ZZ, byte[] random, int cbKEK)
		{
			byte[] kek = new byte[cbKEK];
			byte[] counter = new byte[4];
			// The counter field holds cbKEK * 8 in big-endian order. It is the length of the key
			// in bits, not a block index.
			counter[0] = (byte)((int)((cbKEK * 8) >> 24) & 0xFF);
			counter[1] = (byte)((int)((cbKEK * 8) >> 16) & 0xFF);
			counter[2] = (byte)((int)((cbKEK * 8) >>  8) & 0xFF);
			counter[3] = (byte)((int)(cbKEK * 8) & 0xFF);
			// One hash block is computed per 20 octets of key, rounding up; e.g. cbKEK = 24 needs
			// 2 blocks. The fixed 20 assumes a 20-octet hash output.
			for (int i = 0; i < (cbKEK + 20 - 1) / 20; i++)
			{
				// The 1-based block index is written big-endian inside KeySpecificInfo. This makes
				// each block's input different.
				byte[] index = new byte[4];
				index[0] = (byte)((int)((i + 1) >> 24) & 0xFF);
				index[1] = (byte)((int)((i + 1) >> 16) & 0xFF);
				index[2] = (byte)((int)((i + 1) >>  8) & 0xFF);
				index[3] = (byte)((int)(i + 1) & 0xFF);
				// подготовить OtherInfo
				KeySpecificInfo keyInfo =
					new KeySpecificInfo(wrapParameters.Algorithm, new OctetString(index)
					);
				// The partyU field is omitted when no random value is supplied.
				OctetString partyU = random != null ? new OctetString(random) : null;
				OtherInfo otherInfo = new OtherInfo(keyInfo, partyU, new OctetString(counter));
				// подготовить данные
				byte[] data = Aladdin.CAPI.Tools.ArrayConcat(ZZ, otherInfo.Encoded);
				// получить временные данные
				byte[] KK = Crypto.HashData(hashAlgorithm, data, 0, data.Length);
				// скопировать концовку
				if (cbKEK >= 20 * (i + 1))
					Array.Copy(KK, 0, kek, 20 * i, 20);
				else
					Array.Copy(KK, 0, kek, 20 * i, cbKEK - 20 * i);
			}
            return kek;
		}
	}
}
