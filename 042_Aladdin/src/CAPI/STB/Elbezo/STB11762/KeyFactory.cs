/*
 * Holds the signature and key-agreement domain parameters for a two-part key and encodes and
 * decodes that key's public and private values. Each constructor fills the same fields: from an
 * encoded parameter block, from a parameter-set OID, or from another parameter object plus extra
 * byte arrays. Each constructor also picks signOID from keyOID. The encode and decode methods
 * depend on that choice: they store and look up the signature part under signOID and the agreement
 * part under a fixed OID. A key must therefore be decoded by a factory built with the same keyOID
 * that encoded it. The object returns itself as its parameters, its signature parameters and its
 * key-agreement parameters, and explicit interface members keep the two sets apart.
 */
using Aladdin.Logging;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI;
using Aladdin.CAPI.STB.STB11762;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
    // фабрика ключей СТБ 1176.2
    public class KeyFactory : IKeyFactory, IParameters, ISignParameters, IKeyxParameters, CAPI.IParameters
    {
        // конструктор с параметрами
        [PublicAspect]
        public KeyFactory(string keyOID, IEncodable encodable)
        {
            // раскодировать параметры
            parameters = new PublicKeyParameters().Decode(encodable);

            // список кодированных параметров
            ParamsList paramsList = null;

            // проверить для сложного формата
            if (parameters.Tag != ASN1.Tag.Context(0))
            {
                // A tag other than context 0 means the block is itself an explicit list. No
                // parameter-set OID exists in that case, so ParamsOID returns null. The context-0
                // branch instead reads the OID and the list from a reference.
                paramsList = new ParamsList(parameters); // список явных параметров

                // нет OID
                oid = null;
            }
            // для простого формата - восстановить OID параметров
            else
            {
                // OID параметров
                oid = new ParamsReference(parameters).Inner.Value;

                // список явных параметров
                paramsList = new ParamsReference(parameters).ParamsList;
            }

            // список разрешенных параметров
            signL = new Integer(paramsList["1.3.6.1.4.1.12656.1.31.2"]).Value.IntValue;
            // Sizes under the .31 arcs fill the sign fields and sizes under the .32 arcs fill the
            // keyx fields. The same arc suffixes are used in both groups.
            signR = new Integer(paramsList["1.3.6.1.4.1.12656.1.31.1"]).Value.IntValue;
            keyxL = new Integer(paramsList["1.3.6.1.4.1.12656.1.32.2"]).Value.IntValue;
            keyxR = new Integer(paramsList["1.3.6.1.4.1.12656.1.32.1"]).Value.IntValue;

            // обычные двоичные представления параметров
            signP = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.4"]).ToBigInteger();
            // Numeric parameters arrive as bit strings and are turned into big integers. The mask
            // read below is the exception: it keeps its raw bytes.
            signQ = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.5"]).ToBigInteger();
            signA = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.6"]).ToBigInteger();
            keyxP = new BitString(paramsList["1.3.6.1.4.1.12656.1.32.4"]).ToBigInteger();
            keyxG = new BitString(paramsList["1.3.6.1.4.1.12656.1.32.5"]).ToBigInteger();

            // маска как двоичная строка
            signH = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.7"]).Value;

            // сохранить параметры
            this.keyOID  = keyOID; signOID = "1.3.6.1.4.1.12656.1.35"; 

            // ключ для подписи
            if (keyOID == "1.3.6.1.4.1.12656.1.33")
                signOID = "1.3.6.1.4.1.12656.1.31";
        }
        // конструктор с параметрами
        [PublicAspect]
        public KeyFactory(string keyOID, string paramsOID)
        {
            // расширить кодирование параметров
            parameters = new ParamsReference(new ObjectIdentifier(paramsOID));

            // список разрешенных параметров
            ParamsList paramsList = new ParamsReference(parameters).ParamsList;

            // список разрешенных параметров
            signL = new Integer(paramsList["1.3.6.1.4.1.12656.1.31.2"]).Value.IntValue;
            // The fields are read from the same OIDs and in the same order as in the first
            // constructor, so both constructors give the same field values for the same list.
            signR = new Integer(paramsList["1.3.6.1.4.1.12656.1.31.1"]).Value.IntValue;
            keyxL = new Integer(paramsList["1.3.6.1.4.1.12656.1.32.2"]).Value.IntValue;
            keyxR = new Integer(paramsList["1.3.6.1.4.1.12656.1.32.1"]).Value.IntValue;

            // обычные двоичные представления параметров
            signP = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.4"]).ToBigInteger();
            signQ = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.5"]).ToBigInteger();
            signA = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.6"]).ToBigInteger();
            keyxP = new BitString(paramsList["1.3.6.1.4.1.12656.1.32.4"]).ToBigInteger();
            keyxG = new BitString(paramsList["1.3.6.1.4.1.12656.1.32.5"]).ToBigInteger();

            // маска как двоичная строка
            signH = new BitString(paramsList["1.3.6.1.4.1.12656.1.31.7"]).Value;

            // сохранить параметры
            this.keyOID  = keyOID;  signOID = "1.3.6.1.4.1.12656.1.35";
                         // paramsOID is kept as given, so ParamsOID returns it without decoding.
                         // signOID starts at the .35 value and changes to .31 only when keyOID
                         // equals the .33 value.
                         oid        = paramsOID;

            // ключ для подписи
            if (keyOID == "1.3.6.1.4.1.12656.1.33")
                signOID = "1.3.6.1.4.1.12656.1.31";
        }

        // конструктор с параметрами
        [PublicAspect]
        public KeyFactory(string keyOID, IParameters parameters, byte[] signZ, byte[] keyxZ)
        {
            // параметры выработки ЭЦП и ключа
            ISignParameters sign = parameters.Sign; IKeyxParameters keyx = parameters.KeyX;

            // обычные двоичные представления параметров
            signL = sign.PrimeBits; signR = sign.OrderBits;
            // Values are read through the interfaces, so any IParameters implementation can serve
            // as the source, including another KeyFactory.
            signP = sign.Modulus; signQ = sign.SubgroupOrder; signA = sign.Base; signH = sign.ParameterBytes;
            keyxL = keyx.PrimeBits; keyxR = keyx.OrderBits;
            keyxP = keyx.Modulus; keyxG = keyx.Generator;

            // закодировать параметры
            PublicKeyParam[] paramsKeyL1 = ASN1.STB.Elbezo.Tools.Encode(signL, signR, signP, signQ, signA, signH, signZ);

            // закодировать параметры
            PublicKeyParam[] paramsKeyL2 = ASN1.STB.Elbezo.Tools.Encode(keyxL, keyxR, keyxP, keyxG, keyxZ);

            // объединенный список параметров
            System.Collections.Generic.List<PublicKeyParam> paramsList =
                new System.Collections.Generic.List<PublicKeyParam>();

            // добавить все параметры
            paramsList.AddRange(paramsKeyL1); paramsList.AddRange(paramsKeyL2);

            // закодировать параметры
            this.parameters = new ParamsList(paramsList.ToArray());

            // сохранить параметры
            this.keyOID  = keyOID;  signOID = "1.3.6.1.4.1.12656.1.35";
                         // The parameters are stored as an explicit list, with the sign entries
                         // first and then the keyx entries, so there is no parameter-set OID.
                         // signZ and keyxZ go into that encoding only and are not kept in any
                         // field.
                         oid        = null;

            // ключ для подписи
            if (keyOID == "1.3.6.1.4.1.12656.1.33")
                signOID = "1.3.6.1.4.1.12656.1.31";
        }

        // алгоритм ключа
        public string Oid 
        { 
            // Returns the key algorithm OID, not the parameter-set OID; ParamsOID returns that
            // one.
            get { return keyOID; } 
        }
        // параметры алгоритма
        public CAPI.IParameters Parameters 
        { 
            // The factory itself serves as its parameter set.
            get { return this; } 
        }
        // закодированное значение
        public IEncodable Encodable  
        { 
            // Returns whichever form the constructor stored: the decoded block, a reference built
            // from an OID, or an explicit list.
            get { return parameters; } 
        }
        // идентификатор параметров
        public string ParamsOID  
        { 
            get { return oid; } 
        }
        // параметры ЭЦП
        public ISignParameters Sign 
        { 
            // Returns the same object; the explicit ISignParameters members below supply the
            // sign-group fields.
            get { return this; } 
        }
        // параметры согласования
        public IKeyxParameters KeyX 
        { 
            // Returns the same object; the explicit IKeyxParameters members supply the keyx-group
            // fields, even though their names match the sign members.
            get { return this; } 
        }
        // размер порядка подгруппы
        int ISignParameters.PrimeBits 
        { 
            // Returns signL, the value read from the .31.2 entry or copied from the source
            // PrimeBits.
            get { return signL; } 
        }
        // размер разрядной сетки для выработки ЭЦП
        int ISignParameters.OrderBits 
        { 
            get { return signR; } 
        }
        // модуль p 
        BigInteger ISignParameters.Modulus 
        { 
            get { return signP; }
        }
        // модуль q 
        BigInteger ISignParameters.SubgroupOrder 
        { 
            get { return signQ; }
        }
        // элемент a
        BigInteger ISignParameters.Base 
        { 
            get { return signA; }
        }
         // маска
        byte[] ISignParameters.ParameterBytes 
        { 
            // Returns the stored array itself, not a number.
            get { return signH; }
        }
        // оcновной параметр
        int IKeyxParameters.PrimeBits 
        { 
            // Returns keyxL, which sets the bit width of the encoded key-agreement public value.
            get { return keyxL; }
        }
         // размер разрядной сетки для согласования
        int IKeyxParameters.OrderBits 
        { 
            get { return keyxR; }
        }
         // модуль p 
        BigInteger IKeyxParameters.Modulus 
        { 
            get { return keyxP; }
        }
         // элемент g
        BigInteger IKeyxParameters.Generator 
        { 
            get { return keyxG; }
        }
        // закодировать ключ
        [PublicAspect]
        public BitString EncodePublicKey(CAPI.IPublicKey key)
        {
            // подобрать тип ключа
            IPublicKey publicKey = (IPublicKey)key;

            // закодировать открытый ключ
            BitString keySign = new BitString(publicKey.Sign.PublicValue, Sign.PrimeBits); 

            // закодировать открытый ключ
            BitString keyExch = new BitString(publicKey.KeyX.PublicValue, KeyX.PrimeBits);

            // алгоритм согласования
            string oidKeyX = "1.3.6.1.4.1.12656.1.32";

            // составляющие открытого ключа
            PublicKeyItem keySignItem = new PublicKeyItem(signOID, keySign); 
            // The signature value is stored under signOID and sized to signL bits, and the
            // agreement value under the fixed .32 OID, sized to keyxL bits. DecodePublicKey looks
            // both up by these same OIDs.
            PublicKeyItem keyExchItem = new PublicKeyItem(oidKeyX, keyExch); 
            
            // закодировать открытый ключ
            return new BitString(new SubjectPublicKey(new PublicKeyItem[] { keySignItem, keyExchItem }).Encoded);
        }
        // закодировать ключ
        [PublicAspect]
        public OctetString EncodePrivateKey(CAPI.IPrivateKey key)
        {  
            // подобрать тип ключа
            IPrivateKey privateKey = (IPrivateKey)key;

            // закодировать секретный ключ
            BitString keySign = new BitString(privateKey.Sign.PrivateValue, Sign.OrderBits); 

            // закодировать секретный ключ
            BitString keyExch = new BitString(privateKey.KeyX.PrivateValue, KeyX.OrderBits);

            // алгоритм согласования
            string oidKeyX = "1.3.6.1.4.1.12656.1.32";

            // составляющие секретного ключа
            PublicKeyItem keySignItem = new PublicKeyItem(signOID, keySign); 
            // Private values are sized by OrderBits (signR and keyxR), not PrimeBits. The
            // container is built the same way as for the public key but is wrapped in an
            // OctetString.
            PublicKeyItem keyExchItem = new PublicKeyItem(oidKeyX, keyExch); 
            
            // закодировать секретный ключ
            return new OctetString(new SubjectPublicKey(new PublicKeyItem[] { keySignItem, keyExchItem }).Encoded);
        }

        // раскодировать ключ
        [PublicAspect]
        public CAPI.IPublicKey DecodePublicKey(BitString encoded)
        {
            // раскодировать ключи
            SubjectPublicKey subjectPublicKey = new SubjectPublicKey(ASN1.Encodable.Decode(encoded.Value));

            // алгоритм согласования
            string oidKeyxG = "1.3.6.1.4.1.12656.1.32";

            // составляющие открытого ключа
            BigInteger keySign  = subjectPublicKey[signOID].ToBigInteger();
            // Each item's bit string is read back as a big integer. The key is built with this
            // factory, so it carries these domain parameters.
            BigInteger keyExchg = subjectPublicKey[oidKeyxG].ToBigInteger();

            // вернуть открытый ключ
            return new PublicKey(this, keySign, keyExchg);
        }

        // раскодировать ключ
        [PublicAspect]
        public CAPI.IPrivateKey DecodePrivateKey(IFactory factory, OctetString encoded)
        {
            // раскодировать ключи
            SubjectPublicKey subjectPublicKey = new SubjectPublicKey(ASN1.Encodable.Decode(encoded.Value));

            // алгоритм согласования
            string oidKeyxG = "1.3.6.1.4.1.12656.1.32";

            // составляющие секретного ключа
            BigInteger keySign  = subjectPublicKey[signOID].ToBigInteger();
            // The caller's factory is passed into the private key together with this parameter
            // set.
            BigInteger keyExchg = subjectPublicKey[oidKeyxG].ToBigInteger();

            // вернуть секретный ключ
            return new PrivateKey(factory, this, keySign, keyExchg);
        }

        // параметры ключей и алгоритмов
        string       keyOID;   string signOID; string oid;    IEncodable parameters;
        /// <summary>
        /// Every field is set only in the constructors. No member changes them afterwards.
        /// </summary>
        int          signL;    int signR;
        BigInteger   signP, signQ, signA;
        /// <summary>
        /// The mask is kept as a byte array, while the other numeric parameters are big integers.
        /// </summary>
        byte[]       signH;
        int          keyxL;    int keyxR;
        BigInteger   keyxP, keyxG;
    }
}
