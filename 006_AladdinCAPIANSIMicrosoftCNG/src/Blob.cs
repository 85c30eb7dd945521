/*
 * Converts RSA, DSA and DH keys between big integers and BCrypt/NCrypt key blob layouts. Every
 * encoder writes little-endian 32-bit header words with BinaryWriter, followed by fixed-width
 * unsigned numbers from ToBytes. Every decoder checks the magic in the first header word, takes
 * the lengths from the header and walks the numbers with one shared offset. Decoders return arrays
 * whose order is fixed per algorithm, and callers index them by position. The file also converts
 * DSA signatures between concatenated r and s and the Dss-Sig-Value encoding.
 */
using System;
using System.IO;

using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ANSI.X957;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    ///////////////////////////////////////////////////////////////////////////
    // Форматы ключей BCrypt/NCrypt (числа - big-endian, заголовки - little-endian)
    ///////////////////////////////////////////////////////////////////////////
    public static class Blob
    {
        // сигнатуры блобов
        public const uint BCRYPT_RSAPUBLIC_MAGIC      = 0x31415352; // RSA1
        public const uint BCRYPT_RSAFULLPRIVATE_MAGIC = 0x33415352; // RSA3
        public const uint BCRYPT_DSA_PUBLIC_MAGIC     = 0x42505344; // DSPB
        public const uint BCRYPT_DSA_PRIVATE_MAGIC    = 0x56505344; // DSPV
        public const uint BCRYPT_DSA_PARAMETERS_MAGIC = 0x4d505344; // DSPM
        public const uint BCRYPT_DH_PUBLIC_MAGIC      = 0x42504844; // DHPB
        public const uint BCRYPT_DH_PRIVATE_MAGIC     = 0x56504844; // DHPV
        public const uint BCRYPT_DH_PARAMETERS_MAGIC  = 0x4d504844; // DHPM

        // число фиксированного размера
        public static byte[] ToBytes(BigInteger value, int length)
        {
            // Left-pads the unsigned bytes of value with zeros to exactly length bytes: bytes 01
            // 00 with length 4 become 00 00 01 00. A value needing more bytes than length raises
            // ArgumentException rather than being truncated.
            byte[] bytes = value.ToByteArrayU(); if (bytes.Length > length) throw new ArgumentException(); 
            byte[] result = new byte[length]; 
            Array.Copy(bytes, 0, result, length - bytes.Length, bytes.Length); return result;
        }
        // число без знака
        private static int Size(BigInteger value) { return (value.BitLength + 7) / 8; }

        // записать заголовок и числа
        private static byte[] Write(uint[] header, params byte[][] values)
        {
            // Header words are written first and then each number in argument order, with no
            // separators, so each decoder must read in exactly this order.
            MemoryStream stream = new MemoryStream(); BinaryWriter writer = new BinaryWriter(stream);
            foreach (uint item in header ) writer.Write(item); 
            foreach (byte[] item in values) writer.Write(item); 
            writer.Flush(); return stream.ToArray();
        }
        // прочитать число
        private static BigInteger Read(byte[] blob, ref int offset, int length)
        {
            // Reads length bytes at offset as an unsigned number and advances offset past them, so
            // consecutive calls walk the blob. A field running past the end raises
            // InvalidDataException.
            if (offset + length > blob.Length) throw new InvalidDataException(); 
            BigInteger value = new BigInteger(1, blob, offset, length); offset += length; return value;
        }
        // прочитать слово заголовка
        private static uint Header(byte[] blob, int index)
        {
            // Returns the 32-bit word at index, counted in 4-byte steps, so the blob must hold at
            // least (index + 1) * 4 bytes. BitConverter reads in machine byte order.
            if (blob.Length < (index + 1) * 4) throw new InvalidDataException(); 
            return BitConverter.ToUInt32(blob, index * 4);
        }
        // проверить сигнатуру
        private static void Check(byte[] blob, int index, params uint[] magics)
        {
            // Accepts the blob only if that header word equals one of the listed magics, which
            // lets one decoder handle both the public and the private variant.
            if (Array.IndexOf(magics, Header(blob, index)) < 0) throw new InvalidDataException();
        }

        ///////////////////////////////////////////////////////////////////////
        // RSA: BCRYPT_RSAKEY_BLOB {Magic, BitLength, cbPublicExp, cbModulus, cbPrime1, cbPrime2}
        ///////////////////////////////////////////////////////////////////////
        public static byte[] EncodeRSAPublic(ANSI.RSA.IPublicKey publicKey)
        {
            // Each number is written at its minimal unsigned length, rounded up to whole bytes: a
            // 1024-bit modulus gives (1024 + 7) / 8 = 128.
            int cbExp = Size(publicKey.PublicExponent); int cbMod = Size(publicKey.Modulus); 
            return Write(new uint[] { BCRYPT_RSAPUBLIC_MAGIC, (uint)publicKey.Modulus.BitLength, 
                (uint)cbExp, (uint)cbMod, 0, 0 }, 
                ToBytes(publicKey.PublicExponent, cbExp), ToBytes(publicKey.Modulus, cbMod)
            );
        }
        public static byte[] EncodeRSAPrivate(ANSI.RSA.IPrivateKey privateKey)
        {
            int cbExp = Size(privateKey.PublicExponent); int cbMod = Size(privateKey.Modulus); 
            int cbP1  = Size(privateKey.Prime1        ); int cbP2  = Size(privateKey.Prime2 ); 
            // The private exponents and the coefficient take the width of their prime: Exponent1
            // and Coefficient use cbP1, Exponent2 uses cbP2, and the private exponent uses the
            // modulus width.
            return Write(new uint[] { BCRYPT_RSAFULLPRIVATE_MAGIC, (uint)privateKey.Modulus.BitLength, 
                (uint)cbExp, (uint)cbMod, (uint)cbP1, (uint)cbP2 }, 
                ToBytes(privateKey.PublicExponent , cbExp), ToBytes(privateKey.Modulus  , cbMod), 
                ToBytes(privateKey.Prime1         , cbP1 ), ToBytes(privateKey.Prime2   , cbP2 ), 
                ToBytes(privateKey.Exponent1      , cbP1 ), ToBytes(privateKey.Exponent2, cbP2 ), 
                ToBytes(privateKey.Coefficient    , cbP1 ), ToBytes(privateKey.PrivateExponent, cbMod)
            );
        }
        // раскодировать ключ RSA: {n, e} или {n, e, d, p, q, dp, dq, qInv}
        public static BigInteger[] DecodeRSA(byte[] blob)
        {
            Check(blob, 0, BCRYPT_RSAPUBLIC_MAGIC, BCRYPT_RSAFULLPRIVATE_MAGIC); int offset = 24; 
            int cbExp = (int)Header(blob, 2); int cbMod = (int)Header(blob, 3); 
            int cbP1  = (int)Header(blob, 4); int cbP2  = (int)Header(blob, 5); 

            // The blob stores e before n, while the returned arrays put n first, so the read order
            // here differs from the result order.
            BigInteger e = Read(blob, ref offset, cbExp); BigInteger n = Read(blob, ref offset, cbMod); 
            if (Header(blob, 0) == BCRYPT_RSAPUBLIC_MAGIC) return new BigInteger[] { n, e }; 

            BigInteger p  = Read(blob, ref offset, cbP1); BigInteger q  = Read(blob, ref offset, cbP2); 
            BigInteger dp = Read(blob, ref offset, cbP1); BigInteger dq = Read(blob, ref offset, cbP2); 
            BigInteger qi = Read(blob, ref offset, cbP1); BigInteger d  = Read(blob, ref offset, cbMod); 
            return new BigInteger[] { n, e, d, p, q, dp, dq, qi }; 
        }

        ///////////////////////////////////////////////////////////////////////
        // DSA: BCRYPT_DSA_KEY_BLOB {dwMagic, cbKey, Count[4], Seed[20], q[20]} p g y [x]
        ///////////////////////////////////////////////////////////////////////
        private static byte[] Unseeded() { byte[] data = new byte[24]; 
            for (int i = 0; i < data.Length; i++) data[i] = 0xFF; return data; 
        }
        public static byte[] EncodeDSAParameters(ANSI.DSA.IParameters parameters)
        {
            int cbKey = Size(parameters.P); 
            // Unlike the key blobs, this blob opens with three words: total length, magic and
            // cbKey. The total adds 12 header bytes, 24 Count and Seed bytes, 20 bytes of q, and p
            // and g at cbKey each, so a 1024-bit p gives 12 + 24 + 20 + 2 * 128 = 312. q is always
            // 20 bytes, so a wider q raises ArgumentException.
            return Write(new uint[] { (uint)(12 + 24 + 20 + 2 * cbKey), BCRYPT_DSA_PARAMETERS_MAGIC, (uint)cbKey }, 
                Unseeded(), ToBytes(parameters.Q, 20), ToBytes(parameters.P, cbKey), ToBytes(parameters.G, cbKey)
            );
        }
        public static byte[] EncodeDSA(ANSI.DSA.IParameters parameters, BigInteger y, BigInteger x)
        {
            int cbKey = Size(parameters.P); 
            // The magic depends only on whether x is null. For a private key, x is appended as 20
            // more bytes after the array is grown, so the private blob is exactly 20 bytes longer
            // than the public one.
            byte[] blob = Write(new uint[] { (x == null) ? BCRYPT_DSA_PUBLIC_MAGIC : BCRYPT_DSA_PRIVATE_MAGIC, (uint)cbKey }, 
                Unseeded(), ToBytes(parameters.Q, 20), ToBytes(parameters.P, cbKey), 
                ToBytes(parameters.G, cbKey), ToBytes(y, cbKey)
            );
            if (x == null) return blob; byte[] value = ToBytes(x, 20); 

            Array.Resize(ref blob, blob.Length + 20); 
            Array.Copy(value, 0, blob, blob.Length - 20, 20); return blob; 
        }
        // раскодировать ключ DSA: {p, q, g, y} или {p, q, g, y, x}
        public static BigInteger[] DecodeDSA(byte[] blob)
        {
            Check(blob, 0, BCRYPT_DSA_PUBLIC_MAGIC, BCRYPT_DSA_PRIVATE_MAGIC); 
            // Skips 8 bytes of magic and cbKey plus the 24 Count and Seed bytes, so reading starts
            // at 32. q and x are read as 20 bytes each, and p, g and y as cbKey bytes.
            int cbKey = (int)Header(blob, 1); int offset = 8 + 24; 

            BigInteger q = Read(blob, ref offset, 20   ); BigInteger p = Read(blob, ref offset, cbKey); 
            BigInteger g = Read(blob, ref offset, cbKey); BigInteger y = Read(blob, ref offset, cbKey); 
            if (Header(blob, 0) == BCRYPT_DSA_PUBLIC_MAGIC) return new BigInteger[] { p, q, g, y }; 

            return new BigInteger[] { p, q, g, y, Read(blob, ref offset, 20) }; 
        }

        ///////////////////////////////////////////////////////////////////////
        // DH: BCRYPT_DH_KEY_BLOB {dwMagic, cbKey} p g y [x]
        ///////////////////////////////////////////////////////////////////////
        public static byte[] EncodeDHParameters(ANSI.DH.IParameters parameters)
        {
            int cbKey = Size(parameters.P); 
            // Like the DSA parameter blob, this one leads with a total-length word: a 2048-bit p
            // gives 12 + 2 * 256 = 524 bytes.
            return Write(new uint[] { (uint)(12 + 2 * cbKey), BCRYPT_DH_PARAMETERS_MAGIC, (uint)cbKey }, 
                ToBytes(parameters.P, cbKey), ToBytes(parameters.G, cbKey)
            );
        }
        /// <summary>
        /// Here x is padded to cbKey bytes like p, g and y, so the private DH blob is cbKey bytes
        /// longer than the public one.
        /// </summary>
        public static byte[] EncodeDH(ANSI.DH.IParameters parameters, BigInteger y, BigInteger x)
        {
            int cbKey = Size(parameters.P); 
            if (x == null) return Write(new uint[] { BCRYPT_DH_PUBLIC_MAGIC, (uint)cbKey }, 
                ToBytes(parameters.P, cbKey), ToBytes(parameters.G, cbKey), ToBytes(y, cbKey)
            );
            return Write(new uint[] { BCRYPT_DH_PRIVATE_MAGIC, (uint)cbKey }, 
                ToBytes(parameters.P, cbKey), ToBytes(parameters.G, cbKey), ToBytes(y, cbKey), ToBytes(x, cbKey)
            );
        }
        // раскодировать ключ DH: {p, g, y} или {p, g, y, x}
        public static BigInteger[] DecodeDH(byte[] blob)
        {
            Check(blob, 0, BCRYPT_DH_PUBLIC_MAGIC, BCRYPT_DH_PRIVATE_MAGIC); 
            // DH blobs have only the magic and cbKey words, so the numbers start at offset 8 and
            // are all cbKey bytes wide.
            int cbKey = (int)Header(blob, 1); int offset = 8; 

            BigInteger p = Read(blob, ref offset, cbKey); BigInteger g = Read(blob, ref offset, cbKey); 
            BigInteger y = Read(blob, ref offset, cbKey); 
            if (Header(blob, 0) == BCRYPT_DH_PUBLIC_MAGIC) return new BigInteger[] { p, g, y }; 

            return new BigInteger[] { p, g, y, Read(blob, ref offset, cbKey) }; 
        }
    }
}

///////////////////////////////////////////////////////////////////////////////
// Преобразование подписи DSA между форматом CNG (r || s) и DssSigValue
///////////////////////////////////////////////////////////////////////////////
internal static class DsaSignatureFormat
{
    // r || s -> DssSigValue
    internal static byte[] ToDssSigValue(Aladdin.CAPI.ANSI.DSA.IParameters parameters, byte[] signature)
    {
        // The input is split into equal halves, the first read as r and the second as s: a 40-byte
        // signature gives two 20-byte values.
        int length = signature.Length / 2; 
        Aladdin.Math.BigInteger r = new Aladdin.Math.BigInteger(1, signature,      0, length); 
        Aladdin.Math.BigInteger s = new Aladdin.Math.BigInteger(1, signature, length, length); 
        return new DssSigValue(new Integer(r), new Integer(s)).Encoded; 
    }
    // DssSigValue -> r || s
    internal static byte[] ToRS(Aladdin.CAPI.ANSI.DSA.IParameters parameters, byte[] signature)
    {
        DssSigValue value = new DssSigValue(Encodable.Decode(signature)); 
        // The width of each half comes from q: a 160-bit q gives 20 bytes each and a 40-byte
        // result, with shorter r or s zero-padded on the left. A value wider than that raises
        // ArgumentException from ToBytes.
        int length = (parameters.Q.BitLength + 7) / 8; byte[] result = new byte[2 * length]; 
        Array.Copy(Aladdin.CAPI.ANSI.Microsoft.CNG.Blob.ToBytes(value.R.Value, length), 0, result,      0, length); 
        Array.Copy(Aladdin.CAPI.ANSI.Microsoft.CNG.Blob.ToBytes(value.S.Value, length), 0, result, length, length); 
        return result; 
    }
}
