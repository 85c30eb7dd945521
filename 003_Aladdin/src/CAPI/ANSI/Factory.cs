/*
 * Maps object-identifier strings to concrete RSA, DSA, DH, hash, MAC, cipher, key-wrap, PBE, OAEP,
 * PSS and MGF1 objects. The static constructor creates one shared instance. GetKeyFactory turns a
 * key identifier into a key factory, and CreateGenerator turns that key factory into a key-pair
 * generator. CreateGeneratorRSA skips the lookup and builds an RSA generator from a fresh RSA
 * KeyFactory and an explicit bit count. CreateAlgorithm dispatches first on the requested
 * interface type and then on the identifier string, and it calls itself again to build inner
 * hashes and mask generators. Requests it cannot match go to the base factory, while GetKeyFactory
 * and CreateGenerator return null instead.
 */
using System;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.ANSI
{
    //
    // Фабрика ANSI с базовыми алгоритмами.
    // 
    public sealed class Factory : Aladdin.CAPI.Factory, IFactoryRSA
    {
        // static constructor
        static Factory()
        {
            // Runs once, before any static member is first used, so Instance is already set when a
            // caller reads it. The public constructor can still make further, separate instances.
            Instance = new Factory();
        }

        // constructor
        public Factory()
        {
        }

        // константы
        public static readonly Factory Instance;

        // идентификаторы ключей
        public override string[] Keys
        {
            get
            {
                // Builds a new array on every read, so a caller that changes the returned array
                // does not change what later reads return. These three identifiers are the same
                // ones that GetKeyFactory and CreateGenerator recognise, in the same RSA, DSA, DH
                // order.
                return new string[]{
                    "1.2.840.113549.1.1.1",
                    "1.2.840.10040.4.1", 
                    "1.2.840.10046.2.1" 
                };
            }
        }

        //
        // Получить фабрику ключей.
        // 
        public override IKeyFactory GetKeyFactory(Aladdin.ASN1.ISO.AlgorithmIdentifier parameters)
        {
            // выбрать фабрику ключей
            switch (parameters.Algorithm.Value)
            {
            // The default label sits first, but C# matches cases by value and not by position, so
            // null is returned only for an identifier other than the three below. A null
            // parameters argument throws NullReferenceException when Algorithm is read.
            default:                             return null;
            // The RSA key factory takes no domain parameters, unlike the DSA and DH factories
            // below, which receive the identifier's Parameters as they stand.
            case "1.2.840.113549.1.1.1":         return new Aladdin.CAPI.ANSI.RSA.KeyFactory();
            case "1.2.840.10040.4.1":            return new Aladdin.CAPI.ANSI.DSA.KeyFactory(parameters.Parameters);
            // Built the same way as the DSA factory, but from the DH namespace.
            case "1.2.840.10046.2.1":            return new Aladdin.CAPI.ANSI.DH .KeyFactory(parameters.Parameters);
            }
        }
        //
        // Создать генератор ключей.
        // 
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        {
            // проверить идентификатор открытого ключа
            if (keyFactory.Oid == "1.2.840.113549.1.1.1") 
            {
                // вернуть генератор ключей
                return new Aladdin.CAPI.ANSI.RSA.KeyPairGenerator(rand, this, keyFactory);
            }
            // проверить идентификатор открытого ключа
            if (keyFactory.Oid == "1.2.840.10040.4.1")
            {
                // вернуть генератор ключей
                return new Aladdin.CAPI.ANSI.DSA.KeyPairGenerator(rand, (IFactory)this, keyFactory); 
            }
            // проверить идентификатор открытого ключа
            if (keyFactory.Oid == "1.2.840.10046.2.1")
            {
                // вернуть генератор ключей
                return new Aladdin.CAPI.ANSI.DH.KeyPairGenerator(rand, (IFactory)this, keyFactory); 
            }
            // неподдерживаемый алгоритм
            return null;
        }

        //
        // Создать генератор ключей RSA.
        // 
        public IKeyPairGenerator CreateGeneratorRSA(int bits, IRand rand)
        {
            // вернуть генератор ключей
            return new Aladdin.CAPI.ANSI.RSA.KeyPairGenerator(rand, this, new RSA.KeyFactory(), bits); 
        }
        //
        // Создать алгоритм по параметрам.
        // 
        public override IAlgorithm CreateAlgorithm(
            Aladdin.ASN1.ISO.AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // создать хэширование
            if (type == typeof(IHash))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Each hash match returns a new instance on every call. An unmatched identifier
                // leaves the switch without returning. Because type can equal only one of the
                // tested interfaces, every later block is then skipped and the request reaches
                // base.CreateAlgorithm.
                case "1.3.36.3.2.1"             : return new Aladdin.CAPI.ANSI.RIPEMD160();
                case "1.2.840.113549.2.5"       : return new Aladdin.CAPI.ANSI.MD5();
                case "1.3.14.3.2.26"            : return new Aladdin.CAPI.ANSI.SHA1();
                // The recursive lookups further down reach these entries by building identifiers
                // with a NULL parameter. For example, the SHA-256 RSA data-signature case builds
                // this exact identifier.
                case "2.16.840.1.101.3.4.2.1"   : return new Aladdin.CAPI.ANSI.SHA256();
                case "2.16.840.1.101.3.4.2.2"   : return new Aladdin.CAPI.ANSI.SHA384();
                case "2.16.840.1.101.3.4.2.3"   : return new Aladdin.CAPI.ANSI.SHA512();
                }
            }
            // создать хэширование для имитовставки
            if (type == typeof(IMac))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Like the hash block, the MAC block never reads Parameters, so any parameter
                // encoding attached to these identifiers has no effect.
                case "1.3.6.1.5.5.8.1.4"        : return new Aladdin.CAPI.ANSI.HMACRIPEMD160();
                case "1.3.6.1.5.5.8.1.1"        : return new Aladdin.CAPI.ANSI.HMACMD5();
                case "1.3.6.1.5.5.8.1.2"        : return new Aladdin.CAPI.ANSI.HMACSHA1();
                // A second identifier also maps to HMACSHA1, so either spelling yields the same
                // kind of object.
                case "1.2.840.113549.2.7"       : return new Aladdin.CAPI.ANSI.HMACSHA1();
                case "1.2.840.113549.2.9"       : return new Aladdin.CAPI.ANSI.HMACSHA256();
                case "1.2.840.113549.2.10"      : return new Aladdin.CAPI.ANSI.HMACSHA384();
                case "1.2.840.113549.2.11"      : return new Aladdin.CAPI.ANSI.HMACSHA512();
                }
            }
            // создать симметричное шифрование
            if (type == typeof(ICipher))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // ECB needs no IV, so null is passed and Parameters is not read. ECB and CBC use
                // PKCS7 padding here, while the CFB and OFB cases pass PaddingMode.None.
                case "1.3.14.3.2.6"             : return new Aladdin.CAPI.ANSI.DES (CipherMode.ECB, PaddingMode.PKCS7, null); 
                // For CBC, Parameters is parsed as an OCTET STRING, and its Value bytes become the
                // IV given to the DES constructor.
                case "1.3.14.3.2.7"             : 
                {   
                    // извлечь параметры
                    ASN1.OctetString s = new ASN1.OctetString(parameters.Parameters);
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.DES (CipherMode.CBC, PaddingMode.PKCS7, s.Value); 
                }                       
                // The DES feedback modes parse Parameters as an FBParameter structure rather than
                // a bare OCTET STRING, and they take the IV from its IV field.
                case "1.3.14.3.2.8"             : 
                {   
                    // извлечь параметры
                    ASN1.ANSI.FBParameter s = new ASN1.ANSI.FBParameter(parameters.Parameters);
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.DES (CipherMode.CFB, PaddingMode.None, s.IV.Value); 
                }                       
                // OFB follows the CFB case exactly, changing only the mode.
                case "1.3.14.3.2.9"             : 
                {   
                    // извлечь параметры
                    ASN1.ANSI.FBParameter s = new ASN1.ANSI.FBParameter(parameters.Parameters);
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.DES (CipherMode.OFB, PaddingMode.None, s.IV.Value); 
                }                       

                // The (byte[]) cast gives the null a type, so overload resolution picks the TDES
                // constructor whose IV argument is a byte array.
                case "1.3.14.3.2.17"            : return new Aladdin.CAPI.ANSI.TDES(CipherMode.ECB, PaddingMode.PKCS7, (byte[])null); 
                // The CBC IV is read as an OCTET STRING, exactly as in the DES CBC case.
                case "1.2.840.113549.3.7"       : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.TDES(CipherMode.CBC, PaddingMode.PKCS7, s.Value); 
                }                       

                // The AES identifiers come in three groups of four (ECB, CBC, CFB, OFB). Within a
                // group the last constructor argument is fixed: 16 here, then 24 and 32 in the
                // next two groups.
                case "2.16.840.1.101.3.4.1.1"   : return new AES (CipherMode.ECB, PaddingMode.PKCS7, (byte[])null, 16); 
                case "2.16.840.1.101.3.4.1.2"   : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
					return new Aladdin.CAPI.ANSI.AES(CipherMode.CBC, PaddingMode.PKCS7, s.Value, 16); 
                }                       
                // In the AES groups, CFB reads its IV as a bare OCTET STRING, the same way CBC
                // does. The OFB case below parses an FBParameter and takes its IV field.
                case "2.16.840.1.101.3.4.1.3"   : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.CFB, PaddingMode.None, s.Value, 16); 
                }                       
                // Like the DES feedback cases, this parses an FBParameter and passes its IV with
                // no padding.
                case "2.16.840.1.101.3.4.1.4"   : 
                {   
                    // извлечь параметры
                    ASN1.ANSI.FBParameter s = new ASN1.ANSI.FBParameter(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.OFB, PaddingMode.None, s.IV.Value, 16); 
                }                       

                // Same layout as the first AES group, with 24 passed to every constructor in this
                // group.
                case "2.16.840.1.101.3.4.1.21"  : return new AES (CipherMode.ECB, PaddingMode.PKCS7, (byte[])null, 24); 
                case "2.16.840.1.101.3.4.1.22"  : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.CBC, PaddingMode.PKCS7, s.Value, 24); 
                }                       
                case "2.16.840.1.101.3.4.1.23"  : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.CFB, PaddingMode.None, s.Value, 24); 
                }                       
                // OFB again uses FBParameter, while the CFB case above reads a plain OCTET STRING.
                case "2.16.840.1.101.3.4.1.24"  : 
                {   
                    // извлечь параметры
                    ASN1.ANSI.FBParameter s = new ASN1.ANSI.FBParameter(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.OFB, PaddingMode.None, s.IV.Value, 24); 
                }                       

                // Same layout once more, with 32 passed to every constructor in this group.
                case "2.16.840.1.101.3.4.1.41"  : return new AES (CipherMode.ECB, PaddingMode.PKCS7, (byte[])null, 32); 
                case "2.16.840.1.101.3.4.1.42"  : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.CBC, PaddingMode.PKCS7, s.Value, 32); 
                }                       
                case "2.16.840.1.101.3.4.1.43"  : 
                {   
                    // извлечь параметры
                    Aladdin.ASN1.OctetString s = new Aladdin.ASN1.OctetString(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.CFB, PaddingMode.None, s.Value, 32); 
                }                       
                case "2.16.840.1.101.3.4.1.44"  : 
                {   
                    // извлечь параметры
                    ASN1.ANSI.FBParameter s = new ASN1.ANSI.FBParameter(parameters.Parameters); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.AES(CipherMode.OFB, PaddingMode.None, s.IV.Value, 32); 
                }                       

                // RC2 CBC parameters carry both an IV and a key length in bits, and the length
                // must be a whole number of bytes. For example, 128 bits becomes 16 bytes, but 44
                // bits throws NotSupportedException before any object is built.
                case "1.2.840.113549.3.2"       : 
                {   
                    // извлечь параметры
                    ASN1.ANSI.RSA.RC2CBCParameter s = 
                        new ASN1.ANSI.RSA.RC2CBCParameter(parameters.Parameters);
                    // проверить длину
                    if (s.KeyBits % 8 != 0) throw new System.NotSupportedException(); 
                    // вернуть объект
                    return new RC2(CipherMode.CBC, PaddingMode.PKCS7, s.IV.Value, s.KeyBits / 8); 
                }                       

                // Each PBE case builds a fixed hash identifier with a NULL parameter and resolves
                // it through the hash block of this method. It then parses Parameters as a
                // PBEParameter and passes the salt bytes and the iteration count, converted to
                // int. This case pairs the MD5 class with PBEDESCBC.
                case "1.2.840.113549.1.5.3": 
                {   
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.2.840.113549.2.5", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBEDESCBC(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue); 
                }                       
                // Same steps as the case above, but the MD5 class is paired with PBERC2CBC.
                case "1.2.840.113549.1.5.6": 
                {   
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.2.840.113549.2.5", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBERC2CBC(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue); 
                }                       
                // Same as the MD5 PBEDESCBC case, but the inner identifier resolves to the SHA1
                // class.
                case "1.2.840.113549.1.5.10": 
                {   
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBEDESCBC(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue); 
                }                       
                // Pairs the SHA1 class with PBERC2CBC and otherwise repeats the steps above.
                case "1.2.840.113549.1.5.11": 
                {   
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBERC2CBC(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue); 
                }                       

                // All four PKCS12 cases resolve the SHA1 class and pass a fourth integer to the
                // constructor. The two PBERC2CBCPKCS12 cases differ only in that integer: 16 here
                // and 5 in the next case.
                case "1.2.840.113549.1.12.1.5":
                {
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBERC2CBCPKCS12(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue, 16); 
                }
                // Identical to the case above apart from passing 5 as the last argument.
                case "1.2.840.113549.1.12.1.6":
                {
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBERC2CBCPKCS12(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue, 5); 
                }
                // The two PBETDESCBCPKCS12 cases differ only in their last argument: 24 here and
                // 16 in the next case.
                case "1.2.840.113549.1.12.1.3":
                {
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBETDESCBCPKCS12(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue, 24); 
                }
                case "1.2.840.113549.1.12.1.4":
                {
                    // создать алгоритм
                    AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance); 
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash)); 
                    // параметры PBE
                    ASN1.ISO.PKCS.PKCS5.PBEParameter s = new ASN1.ISO.PKCS.PKCS5.PBEParameter(
                        parameters.Parameters);
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.PBETDESCBCPKCS12(h, s.Salt.Value, 
                        s.IterationCount.Value.IntValue, 16); 
                }
                }
            }
            // создать алгоритм шифрования ключей
            if (type == typeof(IKeyWrap))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // None of the key-wrap cases reads Parameters. WrapTDES and WrapRC2 take no
                // arguments, while the AES wrap classes take 16, 24 or 32 to match the three
                // identifier families.
                case "1.2.840.113549.1.9.16.3.6": return new Aladdin.CAPI.ANSI.WrapTDES(); 
                case "1.2.840.113549.1.9.16.3.7": return new Aladdin.CAPI.ANSI.WrapRC2(); 
                case "2.16.840.1.101.3.4.1.5"   : return new Aladdin.CAPI.ANSI.WrapAES(16); 
                case "2.16.840.1.101.3.4.1.25"  : return new Aladdin.CAPI.ANSI.WrapAES(24); 
                case "2.16.840.1.101.3.4.1.45"  : return new Aladdin.CAPI.ANSI.WrapAES(32); 
                // The padded AES wrap is a separate class that receives the same size arguments as
                // the unpadded one.
                case "2.16.840.1.101.3.4.1.8"   : return new Aladdin.CAPI.ANSI.WrapAESPad(16); 
                case "2.16.840.1.101.3.4.1.28"  : return new Aladdin.CAPI.ANSI.WrapAESPad(24); 
                case "2.16.840.1.101.3.4.1.48"  : return new Aladdin.CAPI.ANSI.WrapAESPad(32); 
                }
            }
            // создать асимметричное шифрование
            if (type == typeof(IAsymmetricEncryption))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Plain RSA encryption uses nothing from the identifier. The OAEP case below
                // depends on nested identifiers instead.
                case "1.2.840.113549.1.1.1"     : return new Aladdin.CAPI.ANSI.RSA.Encryption(); 
                // The hash and the mask generator are each resolved by a recursive call. For
                // example, an MGF1 identifier whose parameter is the SHA256 identifier goes to the
                // IMGF block. That block parses the parameter as an AlgorithmIdentifier, resolves
                // it through the hash block and returns MGF1 over SHA256. If either lookup yields
                // null, the request returns null instead of throwing.
                case "1.2.840.113549.1.1.7"     : 
                {   
                    // параметры шифрования
                    ASN1.ISO.PKCS.PKCS1.RSAESOAEPParams s = 
                        new ASN1.ISO.PKCS.PKCS1.RSAESOAEPParams(parameters.Parameters);
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(s.HashAlgorithm, typeof(IHash)); 
                    // создать алгоритм
                    IMGF m = (IMGF)CreateAlgorithm(s.MaskGenAlgorithm, typeof(IMGF)); 
                    // проверить алгоритмы
                    if (h == null || m == null) return null; 
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.RSA.EncryptionOAEP(h, m, s.Label.Value); 
                }                       
                }
            }
            // создать асимметричное дешифрование
            if (type == typeof(IAsymmetricDecryption))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // The decryption block mirrors the encryption block one identifier for one, so the
                // same identifier builds a matching encryptor and decryptor.
                case "1.2.840.113549.1.1.1"     : return new Aladdin.CAPI.ANSI.RSA.Decryption(); 
                // Resolves the hash, mask generator and label exactly as the OAEP encryption case
                // does, but produces DecryptionOAEP.
                case "1.2.840.113549.1.1.7"     : 
                {   
                    // параметры шифрования
                    ASN1.ISO.PKCS.PKCS1.RSAESOAEPParams s = 
                        new ASN1.ISO.PKCS.PKCS1.RSAESOAEPParams(parameters.Parameters);
                    // создать алгоритм
                    IHash h = (IHash)CreateAlgorithm(s.HashAlgorithm, typeof(IHash)); 
                    // создать алгоритм
                    IMGF m = (IMGF)CreateAlgorithm(s.MaskGenAlgorithm, typeof(IMGF)); 
                    // проверить алгоритмы
                    if (h == null || m == null) return null; 
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.RSA.DecryptionOAEP(h, m, s.Label.Value); 
                }                       
                }
            }
            // создать хэширование с подписью
            if (type == typeof(ISignHash))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Here the switch matches key identifiers, the same ones listed in Keys and used
                // by GetKeyFactory, rather than signature identifiers. The objects built are given
                // no hash of their own.
                case "1.2.840.10040.4.1"        : return new Aladdin.CAPI.ANSI.DSA.SignHash(); 
                case "1.2.840.113549.1.1.1"     : return new Aladdin.CAPI.ANSI.RSA.SignHash(); 
                }
            }
            // создать хэширование с проверкой
            if (type == typeof(IVerifyHash))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Hash verification matches the same two key identifiers as hash signing.
                case "1.2.840.10040.4.1"        : return new Aladdin.CAPI.ANSI.DSA.VerifyHash(); 
                case "1.2.840.113549.1.1.1"     : return new Aladdin.CAPI.ANSI.RSA.VerifyHash(); 
                }
            }
            // создать подпись данных
            if (type == typeof(ISignData))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Each data-signature identifier maps to a DSA or RSA signer that receives this
                // factory and a fixed hash identifier with a NULL parameter. The DSA case uses the
                // SHA1 hash identifier.
                case "1.2.840.10040.4.3"        : return new Aladdin.CAPI.ANSI.DSA.SignData(this, 
                    new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance)); 
                // This case pairs RSA with the RIPEMD160 hash identifier.
                case "1.3.36.3.3.1.2": return new Aladdin.CAPI.ANSI.RSA.SignData(this, 
                    new AlgorithmIdentifier("1.3.36.3.2.1", ASN1.Null.Instance)); 
                // This case pairs RSA with the MD5 hash identifier.
                case "1.2.840.113549.1.1.4": return new Aladdin.CAPI.ANSI.RSA.SignData(this, 
                    new AlgorithmIdentifier("1.2.840.113549.2.5", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.5": return new Aladdin.CAPI.ANSI.RSA.SignData(this, 
                    new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance)); 
                // This case and the next two pair RSA with the SHA256, SHA384 and SHA512 hash
                // identifiers, in that order.
                case "1.2.840.113549.1.1.11": return new Aladdin.CAPI.ANSI.RSA.SignData(this, 
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.12": return new Aladdin.CAPI.ANSI.RSA.SignData(this, 
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.13": return new Aladdin.CAPI.ANSI.RSA.SignData(this, 
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", ASN1.Null.Instance)); 

                // PSS builds the mask generator through this same method with typeof(IMGF). A null
                // result makes the whole request return null instead of throwing. The hash
                // identifier is handed on unresolved, and the trailer field 1 (trailerFieldBC) is
                // the trailer octet 0xBC.
                case "1.2.840.113549.1.1.10":
                {
                    // параметры подписи
                    ASN1.ISO.PKCS.PKCS1.RSASSAPSSParams s = 		
                        new ASN1.ISO.PKCS.PKCS1.RSASSAPSSParams(parameters.Parameters);
                    // алгоритм
                    IMGF m = (IMGF)CreateAlgorithm(s.MaskGenAlgorithm, typeof(IMGF)); 
                    // проверить алгоритм
                    if (m == null) return null; 
                    // завершающее поле
                    byte tf = (byte)(s.TrailerField.Value.IntValue == 1 ? 0xBC : s.TrailerField.Value.IntValue); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.RSA.SignDataPSS(this, s.HashAlgorithm, m, 
                        s.SaltLength.Value.IntValue, tf); 
                }                       
                }
            }
            // создать проверку подписи данных
            if (type == typeof(IVerifyData))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Each identifier and hash pairing here matches the ISignData block one for one,
                // so the same identifier builds a signer and a verifier over the same hash.
                case "1.2.840.10040.4.3"        : return new Aladdin.CAPI.ANSI.DSA.VerifyData(this, 
                    new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance)); 
                case "1.3.36.3.3.1.2": return new Aladdin.CAPI.ANSI.RSA.VerifyData(this, 
                    new AlgorithmIdentifier("1.3.36.3.2.1", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.4": return new Aladdin.CAPI.ANSI.RSA.VerifyData(this, 
                    new AlgorithmIdentifier("1.2.840.113549.2.5", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.5": return new Aladdin.CAPI.ANSI.RSA.VerifyData(this, 
                    new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.11": return new Aladdin.CAPI.ANSI.RSA.VerifyData(this, 
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.12": return new Aladdin.CAPI.ANSI.RSA.VerifyData(this, 
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", ASN1.Null.Instance)); 
                case "1.2.840.113549.1.1.13": return new Aladdin.CAPI.ANSI.RSA.VerifyData(this, 
                    new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", ASN1.Null.Instance)); 

                // A trailer-field value other than 1 is cast directly to a byte, so 2 gives 2. The
                // salt length is passed on as an int without change.
                case "1.2.840.113549.1.1.10":
                {
                    // параметры подписи
                    ASN1.ISO.PKCS.PKCS1.RSASSAPSSParams s = 		
                        new ASN1.ISO.PKCS.PKCS1.RSASSAPSSParams(parameters.Parameters);
                    // алгоритм
                    IMGF m = (IMGF)CreateAlgorithm(s.MaskGenAlgorithm, typeof(IMGF)); 
                    // проверить алгоритм
                    if (m == null) return null; 
                    // завершающее поле
                    byte tf = (byte)(s.TrailerField.Value.IntValue == 1 ? 0xBC : s.TrailerField.Value.IntValue); 
                    // вернуть объект
                    return new Aladdin.CAPI.ANSI.RSA.VerifyDataPSS(this, s.HashAlgorithm, m, 
                        s.SaltLength.Value.IntValue, tf); 
                }                       
                }
            }
            // создать алгоритм передачи ключей
            if (type == typeof(IKeyTransmit))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Within this method, key transmission is built only for the RSA key identifier.
                // Any other identifier falls through to the base factory.
                case "1.2.840.113549.1.1.1"     : return new Aladdin.CAPI.ANSI.RSA.KeyTransmit(); 
                }
            }
            // создать алгоритм приема ключей
            if (type == typeof(IKeyRecieve))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Key receiving is matched only for the RSA key identifier, mirroring the transmit
                // block.
                case "1.2.840.113549.1.1.1"     : return new Aladdin.CAPI.ANSI.RSA.KeyRecieve(); 
                }
            }
            // создать алгоритм согласования ключей
            if (type == typeof(IKeyAgreement))
            {
                // проверить алгоритм
                switch (parameters.Algorithm.Value)
                {
                // Parameters is parsed as a nested AlgorithmIdentifier. That identifier is handed
                // to SSDH together with this factory without being resolved here.
                case "1.2.840.113549.1.9.16.3.10": 
                {
                    // параметры создания
                    ASN1.ISO.AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier(parameters.Parameters);
                    // создать алгоритм
                    return new Aladdin.CAPI.ANSI.DH.SSDH(this, a); 
                }
                // Parses Parameters as a nested identifier, the same way the SSDH case does, but
                // produces ESDH.
                case "1.2.840.113549.1.9.16.3.5": 
                {
                    // параметры создания
                    ASN1.ISO.AlgorithmIdentifier e = 
                        new ASN1.ISO.AlgorithmIdentifier(parameters.Parameters);
                    // создать алгоритм
                    return new Aladdin.CAPI.ANSI.DH.ESDH(this, e); 
                }
                }
            }
            // создать функцию генерации маски
            if (type == typeof(IMGF))
            {
                // проверить алгоритм
                if (parameters.Algorithm.Value == "1.2.840.113549.1.1.8")
                {
                    // извлечь параметры
                    ASN1.ISO.AlgorithmIdentifier a = 
                        new ASN1.ISO.AlgorithmIdentifier(parameters.Parameters); 
                    // создать хэширование
                    IHash h = (IHash)CreateAlgorithm(a, typeof(IHash));
                    // проверить параметры
                    if (h == null) return null; 
                    // вернуть алгоритм
                    return new Aladdin.CAPI.ANSI.MGF1(h); 
                }
            }
            // создать алгоритм
            return base.CreateAlgorithm(parameters, type); 
        }
    }
}
