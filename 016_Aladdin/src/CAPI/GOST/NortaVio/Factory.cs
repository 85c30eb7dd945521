using System;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.Cryptography;

using System.Resources;

using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Aladdin.ASN1.GOST;
using Aladdin.ASN1.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.NortaVio
{
    ///////////////////////////////////////////////////////////////////////
    // Фабрика алгоритмов NortaVio
    ///////////////////////////////////////////////////////////////////////
    public sealed class Factory : CAPI.Factory
    {
        ///////////////////////////////////////////////////////////////////////
        // Ключи фабрики
        ///////////////////////////////////////////////////////////////////////
        public override string[] Keys
        {
            // The array is rebuilt on every read, so a caller that changes it does not change the
            // factory's key list.
            get { return new string[] 
                { 
                    OID.GOSTR3410_2001, "1.2.643.7.1.1.1.1", "1.2.643.7.1.1.1.2"
                };}
        }
        ///////////////////////////////////////////////////////////////////////
        // Создать фабрику ключей
        ///////////////////////////////////////////////////////////////////////
        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            // для известных алгоритмов ...
            string oid = parameters.Algorithm.Value; switch (oid)
            { 
            // The GOST R 34.10-2001 and 2012 key OIDs get a key factory here. For any other OID this
            // returns null instead of throwing, so callers must check for null.
            case OID.GOSTR3410_2001: 

                // создать фабрику ключей
                return new GOSTR3410.KeyFactory(parameters.Parameters);

            // ГОСТ Р 34.10-2012 (256 и 512 бит): кривая и хэширование по идентификаторам
            case "1.2.643.7.1.1.1.1": case "1.2.643.7.1.1.1.2": 
            {
                PublicKeyParameters p = new PublicKeyParameters(parameters.Parameters); 
                
                if (oid == "1.2.643.7.1.1.1.1") return new GOSTR3410.KeyFactory_12_256(
                    p.PublicKeyParamSet.Value, p.DigestParamSet.Value
                ); 
                return new GOSTR3410.KeyFactory_12_512(
                    p.PublicKeyParamSet.Value, p.DigestParamSet.Value
                ); 
            }
            }
            // не известные алгоритмы
            return null; 
        }
        ///////////////////////////////////////////////////////////////////////
        // Создать генератор ключей
        ///////////////////////////////////////////////////////////////////////
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        {
            // проверить тип фабрики
            if (keyFactory.Oid == OID.GOSTR3410_2001 || 
                keyFactory.Oid == "1.2.643.7.1.1.1.1" || keyFactory.Oid == "1.2.643.7.1.1.1.2")
                    // создать генератор ключей
                    return new Aladdin.CAPI.GOST.GOSTR3410.KeyPairGenerator(rand, this, keyFactory);

            // неизвестный тип
            return null; 
        }
        ///////////////////////////////////////////////////////////////////////
        // Создать алгоритм
        ///////////////////////////////////////////////////////////////////////
        public override IAlgorithm CreateAlgorithm(
            AlgorithmIdentifier parameters, Type type, params object[] context)
        {
            // для известных алгоритмов ...
            string oid = parameters.Algorithm.Value; 
            
            // Each branch below returns only when both the requested interface and the OID match.
            // Any other combination falls through to the base factory, so an unknown OID yields
            // whatever the base class gives and not an error from here.
            if (type == typeof(IHash)) // механизм хэширования
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOSTR3411_94)
                {
                    // размерность выхода 256 или 512
                    if (parameters.Parameters != null &&
                        parameters.Parameters.Tag == Tag.ObjectIdentifier)
                    {
                        // выбрать параметры хэширования
                        oid = new ObjectIdentifier(parameters.Parameters).Value; 
                    }
                    else
                    {
                        // выбрать параметры хэширования
                        oid = "1.2.643.2.2.30.1";
                    }
                    // получить S-блок хэширования
                    var sBox = GOSTR3411ParamSet.Parameters(oid); 

                    // вернуть механизм хэширования
                    return new GOSTR3411.Hash(oid, sBox.H0.Value);
                }
                // ГОСТ Р 34.11-2012 (256 и 512 бит)
                if (oid == "1.2.643.7.1.1.2.2") return new Aladdin.CAPI.GOST.GOSTR3411.Hash_12(32);
                if (oid == "1.2.643.7.1.1.2.3") return new Aladdin.CAPI.GOST.GOSTR3411.Hash_12(64);
            }
            else if (type == typeof(IMac)) // проверить тип механизма
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOSTR3411_94_HMAC)
                {
                    // размерность выхода 256 или 512
                    if (parameters.Parameters != null && 
                        parameters.Parameters.Tag == Tag.ObjectIdentifier)
                    {
                        // выбрать параметры хэширования
                        oid = new ObjectIdentifier(parameters.Parameters).Value;
                    }
                    else
                    {
                        // выбрать параметры хэширования
                        oid = "1.2.643.2.2.30.1";
                    }
                    // получить S-блок хэширования
                    var sBox = GOSTR3411ParamSet.Parameters(oid);

                    // создать имитовставку
                    return new Aladdin.CAPI.HMAC(
                        new GOSTR3411.Hash(oid, sBox.H0.Value));
                }
                // HMAC на ГОСТ Р 34.11-2012 (256 и 512 бит)
                if (oid == "1.2.643.7.1.1.4.1") return new Aladdin.CAPI.HMAC(new Aladdin.CAPI.GOST.GOSTR3411.Hash_12(32));
                if (oid == "1.2.643.7.1.1.4.2") return new Aladdin.CAPI.HMAC(new Aladdin.CAPI.GOST.GOSTR3411.Hash_12(64));
                // проверить идентификатор алгоритма
                if (oid == OID.GOST28147_IMIT)
                {
                    // декодировать параметры
                    CipherParameters p = new CipherParameters(parameters.Parameters);

                    // декодировать параметры
                    GOST28147ParamSet ps = GOST28147ParamSet.Parameters(p.ParamSet.Value); KeyMeshing mode = KeyMeshing.None;
                    
                    // правильный вариант?
                    if(ps.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                    {
                        // указать вариант развертывания
                        mode = KeyMeshing.Pro;
                    }
                    // создать алгоритм имитозащиты
                    return new GOST28147.Imito(p.ParamSet.Value, mode, p.IV.Value);
                }
            }
            else if (type == typeof(ICipher)) // блочное симметричное преобразование
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOST28147)
                {
                    // параметры шифрации
                    CipherMode mode = CipherMode.ECB; PaddingMode padding = PaddingMode.None;

                    // режим развертывания ключа
                    KeyMeshing meshing = KeyMeshing.None;
                    
                    // декодировать параметры
                    CipherParameters p = new CipherParameters(parameters.Parameters);
                   
                    // код параметров
                    string ctx = p.ParamSet.Value; 
                     
                    // декодировать параметры
                    GOST28147ParamSet ps = GOST28147ParamSet.Parameters(ctx);

                    // указать режим шифрования
                    switch ((Mode)ps.Mode.Value.IntValue)
                    {
                    // ECB is the default. A paramset mode value that is not OFB, CFB or CBC leaves
                    // the cipher in ECB and gives no error.
                    case Mode.OFB: mode = CipherMode.OFB; break;
                    // The integer from the paramset is cast straight to Mode, so its numbering has
                    // to match the paramset encoding.
                    case Mode.CFB: mode = CipherMode.CFB; break;
                    // CBC is taken from the paramset just like OFB and CFB. Only the padding step
                    // below tells the modes apart.
                    case Mode.CBC: mode = CipherMode.CBC; break;
                    }
                    // указать вариант дополнения
                    switch (mode)
                    {
                    // The block modes ECB and CBC need whole 8-byte blocks, so they get PKCS7
                    // padding. The stream-like modes OFB and CFB take any length and use no
                    // padding.
                    case CipherMode.ECB: padding = PaddingMode.PKCS7; break;
                    // CBC pads the same way as ECB, because both work on whole blocks.
                    case CipherMode.CBC: padding = PaddingMode.PKCS7; break;
                    // OFB makes a keystream, so the output length equals the input length and
                    // there is nothing to pad.
                    case CipherMode.OFB: padding = PaddingMode.None; break;
                    // CFB also makes output the same length as the input, so it needs no padding.
                    case CipherMode.CFB: padding = PaddingMode.None; break;
                    }
                    // правильный вариант?
                    if (ps.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                    {
                        // указать вариант развертывания ключа
                        meshing = KeyMeshing.Pro;
                    }
                    // создать алгоритм блочного преобразования
                    return new GOST28147.BlockCipher(p.ParamSet.Value, meshing, mode, padding, p.IV.Value);
                }
            }
            else if (type == typeof(IKeyWrap)) // механизм экспорта ключей
            {
                // проверить идентификатор алгоритма
                if (oid == "1.2.643.2.2.13.0")
                {
                    // декодирование параметров
                    KeyWrapParameters p = new KeyWrapParameters(parameters.Parameters);
                    // вернуть алгоритм
                    return new GOST28147.KeyWrap(p.ParamSet.Value, p.Ukm.Value);
                }
                // проверить идентификатор алгоритма
                if (oid == "1.2.643.2.2.13.1")
                {
                    // декодирование параметров
                    KeyWrapParameters p = new KeyWrapParameters(parameters.Parameters);
                    // вернуть алгоритм
                    return new GOST28147.KeyDiversifyWrap(p.ParamSet.Value, p.Ukm.Value);
                }
            }
            else if (type == typeof(ISignHash)) // механизм выработки подписи
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOSTR3410_2001 || oid == "1.2.643.7.1.1.1.1" || oid == "1.2.643.7.1.1.1.2") 
                    return new Aladdin.CAPI.GOST.GOSTR3410.SignHash();
            }
            else if (type == typeof(IVerifyHash)) // механизм проверки подписи 
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOSTR3410_2001 || oid == "1.2.643.7.1.1.1.1" || oid == "1.2.643.7.1.1.1.2") 
                    return new Aladdin.CAPI.GOST.GOSTR3410.VerifyHash();
            }
            else if (type == typeof(ISignData)) // механизм выработки подписи
            {
                // проверить идентификатор алгоритма
                if (oid == "1.2.643.2.2.3") return new Aladdin.CAPI.GOST.GOSTR3410.SignData();
                if (oid == "1.2.643.7.1.1.3.2") return new Aladdin.CAPI.GOST.GOSTR3410.SignData_12(32);
                if (oid == "1.2.643.7.1.1.3.3") return new Aladdin.CAPI.GOST.GOSTR3410.SignData_12(64);
            }
            else if (type == typeof(IVerifyData)) // механизм проверки подписи 
            {
                // проверить идентификатор алгоритма
                if (oid == "1.2.643.2.2.3") return new Aladdin.CAPI.GOST.GOSTR3410.VerifyData();
                if (oid == "1.2.643.7.1.1.3.2") return new Aladdin.CAPI.GOST.GOSTR3410.VerifyData_12(32);
                if (oid == "1.2.643.7.1.1.3.3") return new Aladdin.CAPI.GOST.GOSTR3410.VerifyData_12(64);
            }
            else if (type == typeof(IKeyTransmit)) // механизм передачи сессионного ключа
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOSTR3410_2001) return new GOSTR3410.KeyTransmit(this, "1.2.643.2.2.31.1");
                if (oid == "1.2.643.7.1.1.1.1" || oid == "1.2.643.7.1.1.1.2") 
                    return new GOSTR3410.KeyTransmit_2012(this, "1.2.643.7.1.2.5.1.1");
            }
            else if (type == typeof(IKeyRecieve)) // механизм получения сессионного ключа
            {
                // проверить идентификатор алгоритма
                if (oid == OID.GOSTR3410_2001) return new GOSTR3410.KeyRecieve();
                if (oid == "1.2.643.7.1.1.1.1" || oid == "1.2.643.7.1.1.1.2") return new GOSTR3410.KeyRecieve_2012();
            }
            else if (type == typeof(IKeyAgreement)) // механизм выработки общего секрета
            {
                // декодировать идентификатор
                if (oid == "1.2.643.2.2.96" || oid == "1.2.643.7.1.1.6.1" || oid == "1.2.643.7.1.1.6.2")
                {
                    // декодирование параметров
                    AlgorithmIdentifier p = new AlgorithmIdentifier(parameters.Parameters);

                    // декодирование параметров
                    KeyWrapParameters p2 = new KeyWrapParameters(p.Parameters);

                    // вернуть алгоритм (для ГОСТ Р 34.10-2012 - VKO по RFC 7836)
                    if (oid != "1.2.643.2.2.96") return new GOSTR3410.KeyAgreement_2012(p.Algorithm.Value, p2.ParamSet.Value);
                    return new GOSTR3410.KeyAgreement(p.Algorithm.Value, p2.ParamSet.Value);
                }
            }
            else if (type == typeof(IKeyDerive)) // механизм дифверсификации ключей
            {
                // проверить тип алгоритма
                if (oid == "1.2.840.113549.1.5.12")
                {
                    // декодировать параметры 
                    PBKDF2Parameter ps = new PBKDF2Parameter(parameters.Parameters);

                    // получить тип алгоритма
                    IMac mac = (IMac)CreateAlgorithm(ps.PRF, typeof(IMac));

                    // проверить поддержку алгоритма
                    if (mac == null || mac.KeySize != -1) return null;

                    // создать алгоритм PRF
                    IPRF prf = new PRFHMAC(mac);

                    // декодировать параметры
                    OctetString salt = new OctetString(ps.Salt); 

                    // создать алгоритм формирования ключей
                    return new PBKDF2(prf, salt.Value, ps.IterationCount.Value.IntValue, 32);
                }
            }
            // для остальных алгоритмов
            return base.CreateAlgorithm(parameters, type); 
        }
        ///////////////////////////////////////////////////////////////////////
        // Фабрика алгоритмов
        ///////////////////////////////////////////////////////////////////////
        static Factory()
        {
            // создать экземпляр фабрики
            Instance = new Factory();
        }
        /// <summary>
        /// The static constructor fills this, so every reader sees one shared instance that is
        /// fully built before its first use.
        /// </summary>
        public static readonly Factory Instance;

        /// <summary>
        /// The constructor stays public so callers can still build separate instances beside the
        /// shared one.
        /// </summary>
        public Factory()
        {
        }
    }
}
