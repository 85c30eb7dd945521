/*
 * An abstract base for Microsoft CryptoAPI providers that converts between CryptoAPI key BLOBs and
 * the library's ASN.1 key structures. Every provider exposes one container store, which the
 * constructor creates and Dispose releases. For export, a public key BLOB is parsed from its
 * 16-byte header and then from little-endian integers; a DH key also reads P, G and Q as key
 * parameters. For import, SubjectPublicKeyInfo and PrivateKeyInfo are decoded through the factory
 * and written as PUBLICKEYBLOB or PRIVATEKEYBLOB. Each integer field has a fixed width that comes
 * from the bit length in the header.
 */
using System;
using System.IO;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
    ///////////////////////////////////////////////////////////////////////////
    // Провайдер Microsoft CryptoAPI (ключи RSA, DSS и DH в формате BLOB)
    ///////////////////////////////////////////////////////////////////////////
    public abstract class Provider : Aladdin.CAPI.CSP.Provider
    {
        // хранилище контейнеров пользователя
        private Aladdin.CAPI.ProviderStore store;

        // конструктор
        protected Provider(IFactory factory, uint type, string name) : base(factory, type, name)
        {
            // There is one store per provider, with exportable keys and no password cache; it is
            // returned for any scope and any name.
            store = new Aladdin.CAPI.CSP.ProviderStore(this, KeyFlags.Exportable, null);
        }
        // хранилища контейнеров
        public override Aladdin.CAPI.ProviderStore[] GetStores(IScope scope) 
        { 
            return new Aladdin.CAPI.ProviderStore[] { store }; 
        }
        public override Aladdin.CAPI.ProviderStore GetStore(string name) { return store; }

        // тип и версия BLOB (PUBLICKEYBLOB, PRIVATEKEYBLOB, CUR_BLOB_VERSION)
        public const byte PUBLICKEYBLOB = 6; public const byte PRIVATEKEYBLOB = 7; 

        // сигнатуры структур ключей
        private const uint RSA1 = 0x31415352; private const uint RSA2 = 0x32415352; 
        /// <summary>
        /// ReadHeader returns the magic value that the decoders compare with these constants; the
        /// encoders write the "1" values into public BLOBs and the "2" values into private BLOBs.
        /// </summary>
        private const uint DSS1 = 0x31535344; private const uint DSS2 = 0x32535344; 
        private const uint DH1  = 0x31484400; private const uint DH2  = 0x32484400; 

        // идентификаторы ключей
        private const string OID_RSA = "1.2.840.113549.1.1.1"; 
        private const string OID_DSA = "1.2.840.10040.4.1"; 
        /// <summary>
        /// GetPublicKeyInfo compares the key OID with this value by string equality to choose the
        /// DH path.
        /// </summary>
        private const string OID_DH  = "1.2.840.10046.2.1"; 

        ///////////////////////////////////////////////////////////////////////
        // Числа в формате little-endian фиксированной длины
        ///////////////////////////////////////////////////////////////////////
        internal static BigInteger ReadInteger(byte[] blob, ref int offset, int length)
        {
            // проверить размер данных
            if (offset + length > blob.Length) throw new InvalidDataException(); 

            // изменить порядок байтов
            byte[] value = new byte[length]; Array.Copy(blob, offset, value, 0, length); 
            
            // Sign 1 makes the reversed bytes a positive magnitude; for example, bytes 01 02 with
            // length 2 become 02 01, which is 513.
            Array.Reverse(value); offset += length; return new BigInteger(1, value); 
        }
        /// <summary>
        /// Writes the magnitude in reverse order and then zero bytes up to length, so padding lands
        /// at the high end; for example, 0x0102 with length 4 is written as 02 01 00 00. A value
        /// wider than length throws ArgumentException.
        /// </summary>
        internal static void WriteInteger(MemoryStream stream, BigInteger value, int length)
        {
            // изменить порядок байтов
            byte[] encoded = value.ToByteArrayU(); Array.Reverse(encoded); 

            // проверить размер числа
            if (encoded.Length > length) throw new ArgumentException(); 
            
            // записать число с дополнением нулями
            stream.Write(encoded, 0, encoded.Length); stream.Write(new byte[length - encoded.Length], 0, length - encoded.Length); 
        }
        /// <summary>
        /// Bounds check first, so a truncated BLOB gives InvalidDataException and not an index
        /// error from BitConverter.
        /// </summary>
        private static uint ReadUInt32(byte[] blob, ref int offset)
        {
            if (offset + 4 > blob.Length) throw new InvalidDataException(); 

            uint value = BitConverter.ToUInt32(blob, offset); offset += 4; return value; 
        }
        private static void WriteUInt32(MemoryStream stream, uint value) { stream.Write(BitConverter.GetBytes(value), 0, 4); }

        // заголовок BLOBHEADER
        private static void WriteHeader(MemoryStream stream, byte type, uint algID, uint magic, int bits)
        {
            // Type, version 2 and two zero reserved bytes come first, then the algorithm id, magic
            // and bit length: 16 bytes in total, which is the minimum ReadHeader accepts.
            stream.WriteByte(type); stream.WriteByte(2); stream.WriteByte(0); stream.WriteByte(0); 

            WriteUInt32(stream, algID); WriteUInt32(stream, magic); WriteUInt32(stream, (uint)bits);
        }
        // проверить заголовок BLOBHEADER и вернуть сигнатуру ключа
        internal static uint ReadHeader(byte[] blob, byte type, ref int offset, out int bits)
        {
            // Only the length and the type byte are checked; the version and algorithm id bytes
            // are skipped.
            if (blob.Length < 16 || blob[0] != type) throw new InvalidDataException(); 

            // Starting at 8 skips the type, version, reserved and algorithm id bytes, so on return
            // offset is 16, the start of the key fields.
            offset = 8; uint magic = ReadUInt32(blob, ref offset); 
            
            bits = (int)ReadUInt32(blob, ref offset); return magic;  
        }
        ///////////////////////////////////////////////////////////////////////
        // Открытый ключ из PUBLICKEYBLOB (RSA1, DSS1)
        ///////////////////////////////////////////////////////////////////////
        public static SubjectPublicKeyInfo DecodePublicKeyBlob(byte[] blob)
        {
            int offset = 0; int bits; uint magic = ReadHeader(blob, PUBLICKEYBLOB, ref offset, out bits); 
            
            if (magic == RSA1)
            {
                // открытая экспонента и модуль
                BigInteger exponent = BigInteger.ValueOf(ReadUInt32(blob, ref offset)); 
                // With a 2048-bit key the 4-byte exponent occupies bytes 16 to 19 and the 256-byte
                // modulus occupies bytes 20 to 275.
                BigInteger modulus  = ReadInteger(blob, ref offset, bits / 8); 

                // закодировать открытый ключ
                return PKI.EncodePublicKey(new ANSI.RSA.PublicKey(new ANSI.RSA.KeyFactory(), modulus, exponent)); 
            }
            // DSS layout is p, q, g and y, with q fixed at 20 bytes and the others at bits/8; a
            // 1024-bit key needs 128+20+128+128 bytes after the header, and any trailing seed is
            // not read.
            if (magic == DSS1)
            {
                // параметры и открытый ключ
                BigInteger p = ReadInteger(blob, ref offset, bits / 8); BigInteger q = ReadInteger(blob, ref offset, 20);
                BigInteger g = ReadInteger(blob, ref offset, bits / 8); BigInteger y = ReadInteger(blob, ref offset, bits / 8);

                // создать фабрику ключей
                ANSI.DSA.KeyFactory keyFactory = new ANSI.DSA.KeyFactory(
                    new ASN1.ANSI.X957.DssParms(new Integer(p), new Integer(q), new Integer(g))
                );
                // закодировать открытый ключ
                return PKI.EncodePublicKey(new ANSI.DSA.PublicKey(keyFactory, y)); 
            }
            // Any other magic, including DH1 and the private "2" values, throws
            // NotSupportedException.
            throw new NotSupportedException(); 
        }
        ///////////////////////////////////////////////////////////////////////
        // PUBLICKEYBLOB открытого ключа RSA или DSA
        ///////////////////////////////////////////////////////////////////////
        public static byte[] EncodePublicKeyBlob(uint algID, IPublicKey publicKey)
        {
            MemoryStream stream = new MemoryStream(); 

            ANSI.RSA.IPublicKey rsaKey = publicKey as ANSI.RSA.IPublicKey; if (rsaKey != null)
            {
                // размер модуля в байтах
                int bits = rsaKey.Modulus.BitLength; int length = (bits + 7) / 8; 

                // записать открытый ключ
                WriteHeader(stream, PUBLICKEYBLOB, algID, RSA1, length * 8); 
                // The exponent field is a 32-bit uint, so only an exponent that fits in 32 bits
                // survives the cast.
                WriteUInt32(stream, (uint)rsaKey.PublicExponent.IntValue); 
                // Length is rounded up to whole bytes and the header reports length*8, so a
                // 2047-bit modulus is written as 256 bytes with bit length 2048.
                WriteInteger(stream, rsaKey.Modulus, length); return stream.ToArray();
            }
            // The key factory's parameters are cast to IParameters, so a DSA key whose parameters
            // are of another type throws InvalidCastException.
            ANSI.DSA.IPublicKey dsaKey = publicKey as ANSI.DSA.IPublicKey; if (dsaKey != null)
            {
                // параметры ключа
                ANSI.DSA.IParameters parameters = (ANSI.DSA.IParameters)publicKey.KeyFactory.Parameters;

                // размер модуля в байтах
                int length = (parameters.P.BitLength + 7) / 8; 

                // записать параметры и открытый ключ
                WriteHeader(stream, PUBLICKEYBLOB, algID, DSS1, length * 8); 
                // Q has a fixed 20-byte field, so a Q wider than 160 bits makes WriteInteger throw
                // ArgumentException.
                WriteInteger(stream, parameters.P, length); WriteInteger(stream, parameters.Q, 20); 
                WriteInteger(stream, parameters.G, length); WriteInteger(stream, dsaKey.Y, length); 

                // DSSSEED отсутствует (counter = 0xFFFFFFFF)
                WriteUInt32(stream, 0xFFFFFFFF); stream.Write(new byte[20], 0, 20); return stream.ToArray();
            }
            // Keys that are neither RSA nor DSA, DH among them, throw NotSupportedException.
            throw new NotSupportedException(); 
        }
        ///////////////////////////////////////////////////////////////////////
        // PRIVATEKEYBLOB личного ключа RSA или DSA
        ///////////////////////////////////////////////////////////////////////
        public static byte[] EncodePrivateKeyBlob(uint algID, IPrivateKey privateKey, IPublicKey publicKey)
        {
            MemoryStream stream = new MemoryStream(); 

            // The modulus and private exponent take the full length, and the two primes and three
            // CRT values take length/2 each; a 2048-bit key gives 16+4+256+5*128+256 = 1172 bytes.
            ANSI.RSA.IPrivateKey rsaKey = privateKey as ANSI.RSA.IPrivateKey; if (rsaKey != null)
            {
                // размер модуля в байтах
                int length = (rsaKey.Modulus.BitLength + 7) / 8; 

                // записать личный ключ
                WriteHeader(stream, PRIVATEKEYBLOB, algID, RSA2, length * 8); 
                WriteUInt32(stream, (uint)rsaKey.PublicExponent.IntValue); 
                WriteInteger(stream, rsaKey.Modulus,     length    ); 
                // A prime or CRT value wider than half the modulus length makes WriteInteger throw
                // ArgumentException.
                WriteInteger(stream, rsaKey.Prime1,      length / 2); 
                WriteInteger(stream, rsaKey.Prime2,      length / 2); 
                WriteInteger(stream, rsaKey.Exponent1,   length / 2); 
                WriteInteger(stream, rsaKey.Exponent2,   length / 2); 
                WriteInteger(stream, rsaKey.Coefficient, length / 2); 
                WriteInteger(stream, rsaKey.PrivateExponent, length); return stream.ToArray(); 
            }
            ANSI.DSA.IPrivateKey dsaKey = privateKey as ANSI.DSA.IPrivateKey; if (dsaKey != null)
            {
                // параметры ключа
                ANSI.DSA.IParameters parameters = (ANSI.DSA.IParameters)privateKey.KeyFactory.Parameters;

                // размер модуля в байтах
                int length = (parameters.P.BitLength + 7) / 8; 

                // записать параметры и личный ключ
                WriteHeader(stream, PRIVATEKEYBLOB, algID, DSS2, length * 8); 
                WriteInteger(stream, parameters.P, length); WriteInteger(stream, parameters.Q, 20); 
                // The private value X, like Q, takes a fixed 20-byte field.
                WriteInteger(stream, parameters.G, length); WriteInteger(stream, dsaKey.X, 20); 

                // DSSSEED отсутствует (counter = 0xFFFFFFFF)
                WriteUInt32(stream, 0xFFFFFFFF); stream.Write(new byte[20], 0, 20); return stream.ToArray();
            }
            throw new NotSupportedException(); 
        }
        ///////////////////////////////////////////////////////////////////////
        // Экспорт открытого ключа
        ///////////////////////////////////////////////////////////////////////
        public override SubjectPublicKeyInfo GetPublicKeyInfo(string oid, KeyHandle hPublicKey)
        {
            // экспортировать открытый ключ
            byte[] blob = hPublicKey.Export(KeyHandle.Zero, PUBLICKEYBLOB, 0); if (oid != OID_DH) 
            {
                // раскодировать открытый ключ
                return DecodePublicKeyBlob(blob); 
            }
            // проверить сигнатуру ключа
            int offset = 0; int bits; if (ReadHeader(blob, PUBLICKEYBLOB, ref offset, out bits) != DH1)
            {
                // Thrown when a DH key's BLOB does not carry the DH1 magic; otherwise offset stays
                // at 16, where y follows with bits/8 bytes.
                throw new InvalidDataException(); 
            }
            // получить открытый ключ
            BigInteger y = ReadInteger(blob, ref offset, bits / 8); 

            // получить параметры ключа (KP_P, KP_G, KP_Q)
            byte[] p = Aladdin.CAPI.CSP.Handle.GetParam(hPublicKey, 11, 0); int op = 0; 
            // Each parameter is a separate little-endian array read whole, with its own offset
            // from 0, so its width is whatever length the provider returns.
            byte[] g = Aladdin.CAPI.CSP.Handle.GetParam(hPublicKey, 12, 0); int og = 0; 
            byte[] q = Aladdin.CAPI.CSP.Handle.GetParam(hPublicKey, 13, 0); int oq = 0; 

            // создать фабрику ключей
            ANSI.DH.KeyFactory keyFactory = new ANSI.DH.KeyFactory(new ASN1.ANSI.X942.DomainParameters(
                new Integer(ReadInteger(p, ref op, p.Length)), new Integer(ReadInteger(g, ref og, g.Length)), 
                new Integer(ReadInteger(q, ref oq, q.Length)), null, null
            ));
            // закодировать открытый ключ
            return PKI.EncodePublicKey(new ANSI.DH.PublicKey(keyFactory, y)); 
        }
        // Представление открытого ключа для импорта в провайдер
        public override byte[] ConvertPublicKeyInfo(uint algID, SubjectPublicKeyInfo info)
        {
            // Only RSA and DSA keys can be converted; a DH key decodes but EncodePublicKeyBlob
            // then throws NotSupportedException.
            return EncodePublicKeyBlob(algID, PKI.DecodePublicKey(Factory, info)); 
        }
        // Импорт ключевой пары в контейнер
        public override KeyHandle ImportKeyPair(Aladdin.CAPI.CSP.Container container, uint keyType, 
            uint keyFlags, SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo)
        {
            // раскодировать ключи
            IPublicKey  publicKey  = PKI.DecodePublicKey (Factory, pubInfo ); 
            // Both keys are decoded with this provider's factory; the algorithm id is DSS_SIGN for
            // any DSA key whatever keyType is, otherwise RSA_KEYX for AT.KEYEXCHANGE and RSA_SIGN
            // for anything else.
            IPrivateKey privateKey = PKI.DecodePrivateKey(Factory, privInfo); 

            // идентификатор алгоритма ключа
            uint algID = (publicKey is ANSI.DSA.IPublicKey) ? (uint)CALG_ID.CALG_DSS_SIGN : 
                (keyType == AT.KEYEXCHANGE) ? (uint)CALG_ID.CALG_RSA_KEYX : (uint)CALG_ID.CALG_RSA_SIGN; 

            // закодировать личный ключ
            byte[] blob = EncodePrivateKeyBlob(algID, privateKey, publicKey); 

            // импортировать ключ в контейнер
            if (container != null) return container.ImportKey(KeyHandle.Zero, blob, (uint)blob.Length, keyFlags); 

            // импортировать ключ в контекст
            using (ContextHandle hContext = Handle.Context)
            {
                // Without a container the key goes into the context from Handle.Context, which the
                // using block disposes once ImportKey returns.
                return hContext.ImportKey(KeyHandle.Zero, blob, (uint)blob.Length, keyFlags); 
            }
        }
        // освободить ресурсы
        protected override void Dispose(bool disposing)
        {
            // The store is disposed only on an explicit Dispose, and before the base class
            // releases its own resources.
            if (disposing && store != null) store.Dispose(); base.Dispose(disposing); 
        }
    }
}
