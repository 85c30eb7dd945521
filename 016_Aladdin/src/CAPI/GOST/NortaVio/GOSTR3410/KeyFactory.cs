/*
 * Builds a GOST R 34.10 key factory from either encoded public-key parameters or a pair of curve
 * and hash OID strings, looking up the named curve and hash parameter sets and keeping their
 * numbers. The factory is its own parameter object: Parameters returns this, and decoded public
 * keys are given this factory as their parameters. Keys are converted between BigInteger values
 * and byte strings whose bytes run in the reverse order of ToByteArrayU output, wrapped as ASN.1
 * octet strings: a 64-byte X‖Y block inside a bit string for public keys, and a 32-byte D inside a
 * doubly wrapped octet string for private keys.
 */
using System;
using System.IO;

using PostSharp.Aspects;
using PostSharp.Extensibility;

using Aladdin.Math;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Фабрика ключей алгоритма ГОСТ Р 34.10-2001
    ///////////////////////////////////////////////////////////////////////////
    public class KeyFactory : IKeyFactory, 
        Aladdin.CAPI.GOST.GOSTR3410.INamedParameters, 
        Aladdin.CAPI.GOST.GOSTR3410.IKeyxParameters, 
        Aladdin.CAPI.GOST.GOSTR3410.ISignParameters, 
        Aladdin.CAPI.GOST.GOSTR3410.IParameters, IParameters
    {
        // параметры домена и SBOX
        protected PublicKeyParameters parameters;

        // параметры ключей
        protected BigInteger p, a, b;
        /// <summary>
        /// Base point coordinates of the curve, copied from the selected GOSTR3410ParamSet.
        /// </summary>
        protected BigInteger px, py;
        /// <summary>
        /// Copied from the same parameter set as p, a and b; the two public constructors always
        /// assign it together with them.
        /// </summary>
        protected BigInteger q;
        /// <summary>
        /// Private, so only this class's two public constructors assign them; the protected
        /// constructor leaves both null.
        /// </summary>
        private   byte[] sbox, h;

        ///////////////////////////////////////////////////////////////////////
        // Конструктор
        ///////////////////////////////////////////////////////////////////////
        protected KeyFactory() {}

        ///////////////////////////////////////////////////////////////////////
        // Конструктор
        ///////////////////////////////////////////////////////////////////////
        public KeyFactory(IEncodable encodable)
        {
            // The curve and digest OIDs are read back from the decoded parameters and then used to
            // look up the named parameter sets below.
            this.parameters = new PublicKeyParameters(encodable);

            // параметры алгоритма проверки подписи
            GOSTR3410ParamSet ps = GOSTR3410ParamSet.Parameters(
                parameters.PublicKeyParamSet.Value
            );

            // параметры алгоритма хэширования
            GOSTR3411ParamSet hp = GOSTR3411ParamSet.Parameters(
                parameters.DigestParamSet.Value
            );

            // параметры ключей
            p = ps.P.Value; q = ps.Q.Value;
            // All six curve numbers come from the one parameter set selected by the curve OID.
            a = ps.A.Value; px = ps.X.Value;
            b = ps.B.Value; py = ps.Y.Value;

            // параметры SBOX и H
            sbox = Tools.DecodeSBox(hp.HUZ.Value);
            // The sbox comes from Tools.DecodeSBox applied to the hash set's HUZ value, and h is
            // the H0 value taken as it is.
            h = hp.H0.Value;
        }

        ///////////////////////////////////////////////////////////////////////
        // Конструктор
        ///////////////////////////////////////////////////////////////////////
        public KeyFactory(string curveOID, string hashOID)
        {
            // параметры алгоритма проверки подписи
            GOSTR3410ParamSet ps = GOSTR3410ParamSet.Parameters(curveOID);

            // параметры алгоритма хэширования
            GOSTR3411ParamSet hp = GOSTR3411ParamSet.Parameters(hashOID);

            // параметры ключей
            p = ps.P.Value; q = ps.Q.Value;
            // The curve and hash sets are looked up before parameters is built, and parameters
            // then gets the two OIDs with a null third component.
            a = ps.A.Value; px = ps.X.Value;
            b = ps.B.Value; py = ps.Y.Value;

            // список параметров алгоритма
            this.parameters = new PublicKeyParameters(
                new ObjectIdentifier(curveOID),
                new ObjectIdentifier(hashOID),
                null
            );

            // параметры SBOX и H
            sbox = Tools.DecodeSBox(hp.HUZ.Value);
            // Same derivation as the encodable constructor, so both paths give equal SBox and H
            // for equal hash OIDs.
            h = hp.H0.Value;
        }

        ///////////////////////////////////////////////////////////////////////
        // Имя алгоритма сертификата
        ///////////////////////////////////////////////////////////////////////
        public virtual string Oid { get { return "1.2.643.2.2.19"; } }

        ///////////////////////////////////////////////////////////////////////
        // Параметры фабрики ключей
        ///////////////////////////////////////////////////////////////////////
        public IParameters Parameters { get { return this; } }

        ///////////////////////////////////////////////////////////////////////
        // Закодированные параметры
        ///////////////////////////////////////////////////////////////////////
        public IEncodable Encodable { get { return parameters; } }

        ///////////////////////////////////////////////////////////////////////
        // Длина большого простого числа
        ///////////////////////////////////////////////////////////////////////
        public BigInteger P { get { return p; } }
       
        ///////////////////////////////////////////////////////////////////////
        // Параметры эллиптической кривой
        ///////////////////////////////////////////////////////////////////////
        public BigInteger A { get { return a; } }
        /// <summary>
        /// A and B are the coefficients stored from the curve parameter set.
        /// </summary>
        public BigInteger B { get { return b; } }

        ///////////////////////////////////////////////////////////////////////
        // Базовая точка
        ///////////////////////////////////////////////////////////////////////
        public BigInteger PX { get { return px; } }
        /// <summary>
        /// PX and PY return the base point coordinates from the curve parameter set.
        /// </summary>
        public BigInteger PY { get { return py; } }

        ///////////////////////////////////////////////////////////////////////
        // Длина большого простого множителя
        ///////////////////////////////////////////////////////////////////////
        public BigInteger Q { get { return q; } }

        ///////////////////////////////////////////////////////////////////////
        // Параметры SBox и H
        ///////////////////////////////////////////////////////////////////////
        public byte[] SBox { get { return sbox; } }
        /// <summary>
        /// Both getters return the stored arrays themselves, so a caller that writes to them
        /// changes this factory's values.
        /// </summary>
        public byte[] H { get { return h; } }

        ///////////////////////////////////////////////////////////////////////
        // Параметры для ключа подписи / открытого ключа
        ///////////////////////////////////////////////////////////////////////
        public string CurveOID { get { return parameters.PublicKeyParamSet.Value; } }

        ///////////////////////////////////////////////////////////////////////
        // Параметры алгоритма хэширования
        ///////////////////////////////////////////////////////////////////////
        public string HashOID { get { return parameters.DigestParamSet.Value; } }

        ///////////////////////////////////////////////////////////////////////
        // Закодировать открытый ключ
        ///////////////////////////////////////////////////////////////////////
        public virtual BitString EncodePublicKey(IPublicKey key)
        {
            // The cast throws InvalidCastException for any key that is not a GOST R 34.10 public
            // key.
            Aladdin.CAPI.GOST.GOSTR3410.IPublicKey gostKey = 
                (Aladdin.CAPI.GOST.GOSTR3410.IPublicKey)key;

            // перевернуть открытые ключи
            byte[] qX = gostKey.QX.ToByteArrayU(); Array.Reverse(qX);
            // Reversing puts each coordinate's bytes in the opposite order to ToByteArrayU,
            // matching the byte order that DecodePublicKey reverses back.
            byte[] qY = gostKey.QY.ToByteArrayU(); Array.Reverse(qY);

            // скопировать в выходной буфер
            byte[] qq = new byte[64];
            Array.Clear(qq, 0, qq.Length);
            // Each coordinate fills the front of its 32-byte half and zeros fill the rest.
            // Example: a two-byte reversed X {0x02,0x01} lands in qq[0..1] and qq[2..31] stay
            // zero. A coordinate longer than 32 bytes makes Array.Copy throw.
            Array.Copy(qX, 0, qq,  0, qX.Length);
            // Y starts at offset 32, so the octet string content is exactly 64 bytes, the length
            // DecodePublicKey requires.
            Array.Copy(qY, 0, qq, 32, qY.Length);

            // закодировать открытый ключ
            byte[] encoded = new OctetString(qq).Encoded;

            // вернуть закодированный ключ
            return new BitString(encoded, encoded.Length * 8); 
        }

        ///////////////////////////////////////////////////////////////////////
        // Закодировать закрытый ключ
        ///////////////////////////////////////////////////////////////////////
        public virtual OctetString EncodePrivateKey(IPrivateKey key)
        {
            // The cast throws InvalidCastException if the key is not a GOST R 34.10 private key.
            Aladdin.CAPI.GOST.GOSTR3410.IPrivateKey gostKey = 
                (Aladdin.CAPI.GOST.GOSTR3410.IPrivateKey)key;

            // перевернуть закрытые ключи
            byte[] d = gostKey.D.ToByteArrayU(); Array.Reverse(d);

            // скопировать в выходной буфер
            byte[] dd = new byte[32];
            Array.Clear(dd, 0, dd.Length);
            // A D shorter than 32 bytes is zero-filled after its reversed bytes. A longer one
            // makes Array.Copy throw.
            Array.Copy(d, 0, dd, 0, d.Length);

            // закодировать закрытый ключ
            return new OctetString(new OctetString(dd).Encoded);
        }

        ///////////////////////////////////////////////////////////////////////
        // Раскодировать открытый ключ
        ///////////////////////////////////////////////////////////////////////
        public virtual IPublicKey DecodePublicKey(BitString encoded)
        {
            // The bit string's bytes are expected to hold a DER octet string, as EncodePublicKey
            // produces.
            byte[] qq = encoded.Value;
            // 66 bytes is a 64-byte octet string plus a two-byte tag and length header. Shorter
            // input is zero-extended to that size before decoding, and longer input is passed on
            // unchanged.
            if (qq.Length < 66)
            {
                byte[] q1 = new byte[66];

                Array.Clear(q1, 0, q1.Length);
                Array.Copy (qq, q1, qq.Length);

                qq = q1;
            }

            // The decoded element is read as an octet string, and only its content bytes are kept.
            byte[] bytes = new OctetString(Aladdin.ASN1.Encodable.Decode(qq)).Value;

            // проверить длину открытого ключа
            if (bytes.Length != 64) throw new InvalidDataException();

            // перевернуть открытые ключи
            byte[] qX = new byte[32];
            byte[] qY = new byte[32];

            // bytes[31] becomes qX[0], so the most significant byte comes first for the BigInteger
            // constructor.
            for (int i = 0; i < 32; i++) qX[i] = bytes[31 - i];
            // qY[i] takes bytes[63 - i], reversing the second half in the same way.
            for (int i = 0; i < 32; i++) qY[i] = bytes[63 - i];

            // раскодировать значения
            BigInteger x = new BigInteger(1, qX); // 32
            // Sign 1 makes both coordinates non-negative magnitudes. The resulting key carries
            // this factory as its parameters.
            BigInteger y = new BigInteger(1, qY); 
            
            // раскодировать открытый ключ
            return new Aladdin.CAPI.GOST.GOSTR3410.PublicKey(this, x, y);
        }

        ///////////////////////////////////////////////////////////////////////
        // Раскодировать закрытый ключ
        ///////////////////////////////////////////////////////////////////////
        public virtual IPrivateKey DecodePrivateKey(
            IFactory factory, OctetString encoded)
        {
            // Strips one octet string layer from the content of the passed octet string, undoing
            // the outer wrapping that EncodePrivateKey adds.
            byte[] bytes = new OctetString(Aladdin.ASN1.Encodable.Decode(encoded.Value)).Value;

            // проверить длину закрытого ключа
            if (bytes.Length != 32) throw new InvalidDataException();

            // перевернуть закрытый ключ
            Array.Reverse(bytes);

            // раскодировать значения
            BigInteger d = new BigInteger(1, bytes);
            
            // раскодировать закрытый ключ
            return new Aladdin.CAPI.GOST.GOSTR3410.PrivateKey(factory, this, d);
        }
    }
}
