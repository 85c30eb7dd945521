/*
 * Base for CNG key storage providers that supply RSA, DSA and Diffie-Hellman algorithms. The
 * constructor opens a primitive random number provider and records which algorithm names the key
 * storage provider reports for encryption, secret agreement and signature. Each factory method
 * maps an object identifier to a CNG-backed wrapper only when the matching name is in the matching
 * list; otherwise, or for any other identifier, it returns null. OAEP and PSS parameters that name
 * a mask function other than MGF1 raise NotSupportedException. Public and private key lookups
 * dispatch on the key's algorithm name or identifier and defer to the base for anything else.
 */
using System;
using System.Collections.Generic;

using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS1;

using Aladdin.CAPI;
using Aladdin.CAPI.CNG;
using Aladdin.CAPI.ANSI;

#region NS
using NS = Aladdin.CAPI.CNG.NS;
#endregion

using RSA = Aladdin.CAPI.ANSI.Microsoft.CNG.RSA;
using DSA = Aladdin.CAPI.ANSI.Microsoft.CNG.DSA;
using DH = Aladdin.CAPI.ANSI.Microsoft.CNG.DH;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    public abstract partial class Provider : NProvider, IProviderRSA
    {
        // генератор датчика случайных чисел
        IRand rand;

        // доступные алгоритмы
        Dictionary<uint, List<string>> algs;         

        // конструктор
        public Provider(IFactory factory, string name) : base(factory, name)
        {
            // признак освобождения
            bool free = false;

            // Any failure here, whether opening the RNG provider or enumerating algorithms, leaves
            // free false, so the base provider is released before the exception propagates. After
            // success, all three operation keys exist in algs, so the indexer lookups in the
            // methods below always find their list.
            try
            {
                // получить описатель RNG-провайдера
                BProviderHandle hBcrypt = new BProviderHandle(NS.MS_PRIMITIVE_PROVIDER, 
                    NS.BCRYPT_RNG_ALGORITHM, 0);

                // получить генератор случайных чисел
                rand = new CAPI.CNG.Rand(hBcrypt);

                // добавить поддерживаемые алгоритмы
                algs = new Dictionary<uint, List<string>>();

                // добавить алгоритмы
                algs.Add(NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION,
                    new List<string>(Handle.EnumerateAlgorithms(
                        NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION, 
                        NS.NCRYPT_SILENT_FLAG)
                    )
                );

                // добавить алгоритмы
                algs.Add(NS.NCRYPT_SECRET_AGREEMENT_OPERATION,
                    new List<string>(Handle.EnumerateAlgorithms(
                        NS.NCRYPT_SECRET_AGREEMENT_OPERATION, 
                        NS.NCRYPT_SILENT_FLAG)
                    )
                );

                // добавить алгоритмы
                algs.Add(NS.NCRYPT_SIGNATURE_OPERATION,
                    new List<string>(Handle.EnumerateAlgorithms(
                        NS.NCRYPT_SIGNATURE_OPERATION, 
                            NS.NCRYPT_SILENT_FLAG)
                    )
                );

                // О.К.
                free = true;
            }
            finally { if (!free) base.Dispose(true); }
        }

        // поддерживаемые алгоритмы
        public override string[] Keys 
        {
            // The three identifiers are rsaEncryption, id-dsa and dhpublicnumber, the same ones
            // that CreateGenerator and GetPrivateKey recognise.
            get 
            {
                // A new array is built on every read, so a caller that changes it does not affect
                // the provider.
                return new string[] { 
                    "1.2.840.113549.1.1.1",
                    "1.2.840.10040.4.1",
                    "1.2.840.10046.2.1",
                   };
            }
        }
        
        // получить генератор случайных чисел
        public override IRand GetRand(RandType type)
        {
            // Every RandType gets the same generator instance, the one created once in the
            // constructor from the primitive RNG provider.
            return rand; // одноразовый датчик
        }

        // создать генератор ключей
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
        {
            // алгоритм RSA
            if (keyFactory.Oid == "1.2.840.113549.1.1.1")
            {
                // RSA generation is offered when RSA is listed under either encryption or
                // signature. Both branches build the same generator from the caller's key factory,
                // so the order of the checks does not change the result.
                if (algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                    return new RSA.NKeyPairGenerator(this, 
                        (IKeyFactory)keyFactory);
               
                // Reached when RSA is missing from the encryption list; support for signing alone
                // is enough to generate RSA keys.
                if (algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                    return new RSA.NKeyPairGenerator(this, 
                        (IKeyFactory)keyFactory);

                // RSA is listed for neither operation, so no generator is returned.
                return null;
            }

            // алгоритм DSA
            if (keyFactory.Oid == "1.2.840.10040.4.1")
            {
                // DSA keys are offered only when DSA appears among the signature algorithms.
                if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_DSA_ALGORITHM))
                    return null;

                return new DSA.NKeyPairGenerator(this, keyFactory);
            }

            // алгоритм DH
            if (keyFactory.Oid == "1.2.840.10046.2.1")
            {
                // DH keys require DH under secret agreement. The generator later takes its domain
                // parameters from the key factory passed here.
                if (!algs[NS.NCRYPT_SECRET_AGREEMENT_OPERATION].Contains(NS.BCRYPT_DH_ALGORITHM))
                    return null;

                return new DH.NKeyPairGenerator(this, keyFactory);
            }

            // алгоритм не найден
            return null;
        }

        // создать генератор ключей
        public virtual IKeyPairGenerator CreateGeneratorRSA(int bits)
        {
            // Unlike CreateGenerator, this builds a fresh default RSA key factory and takes the
            // size from bits, so CreateGeneratorRSA(2048) asks CNG for a 2048-bit key. The
            // encryption-then-signature availability checks are the same.
            if (algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                return new RSA.NKeyPairGenerator(this, new ANSI.RSA.KeyFactory(), bits);

            if (algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                return new RSA.NKeyPairGenerator(this, new ANSI.RSA.KeyFactory(), bits);

            // Null when the provider lists RSA for neither encryption nor signature.
            return null;
        }

        // создать алгоритм
        public override IAlgorithm CreateAlgorithm(
            AlgorithmIdentifier parameters, Type type, params object[] context)
        {
            // получить идентификатор алгоритма
            string oid = parameters.Algorithm.Value;

            // проверить тип алгоритма
            if (type == typeof(IAsymmetricEncryption))
            {
                // RSA-шифрование
                if (oid == "1.2.840.113549.1.1.1") 
                {
                    // PKCS#1 v1.5 encryption under rsaEncryption requires RSA among the encryption
                    // algorithms.
                    if (!algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // The encryptor is given this provider, whereas the matching decryptor below
                    // is built without one.
                    return new RSA.NEncryption(this);
                }

                // RSA-шифрование OAEP
				if (oid == "1.2.840.113549.1.1.7") 
				{
                    // For RSAES-OAEP the availability check runs before the parameters are parsed,
                    // so without RSA the result is null even for malformed parameters. Only MGF1
                    // is accepted, and the hash identifier and label are passed on unchanged.
                    if (!algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // параметры алгоритма
                    RSAESOAEPParams a = new RSAESOAEPParams(parameters.Parameters);

					// проверить параметры
					if (a.MaskGenAlgorithm.Algorithm.Value != "1.2.840.113549.1.1.8")
						throw new NotSupportedException();

                    // вернуть алгоритм
                    return new RSA.NEncryptionOAEP(this,
                        a.HashAlgorithm.Algorithm.Value,
                        a.Label.Value);
                }
            }

            // проверить тип алгоритма
            if (type == typeof(IAsymmetricDecryption))
            {
                // RSA-дешифрование
                if (oid == "1.2.840.113549.1.1.1") 
                {
                    // Decryption needs the same encryption-list entry as encryption.
                    if (!algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    return new RSA.NDecryption();
                }

                // RSA-дешифрование OAEP
				if (oid == "1.2.840.113549.1.1.7") 
				{
                    // OAEP decryption follows the same rules as encryption: RSA check first, MGF1
                    // only, hash and label forwarded. The decryptor takes no provider.
                    if (!algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // параметры алгоритма
                    RSAESOAEPParams a = new RSAESOAEPParams(parameters.Parameters);

					// проверить параметры
					if (a.MaskGenAlgorithm.Algorithm.Value != "1.2.840.113549.1.1.8")
						throw new NotSupportedException();

                    // вернуть алгоритм
                    return new RSA.NDecryptionOAEP(
                        a.HashAlgorithm.Algorithm.Value,
                        a.Label.Value);
                }
            }

            // проверить тип алгоритма
            if (type == typeof(ISignHash))
            {
                // RSA-подпись
                if (oid == "1.2.840.113549.1.1.1") 
                {
                    // Hash signing is gated by the signature list, not the encryption list, even
                    // though the identifier is rsaEncryption.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    return new RSA.NSignHash(); // вернуть алгоритм
                }

                // DSA-подпись
                if (oid == "1.2.840.10040.4.1")
                {
                    // DSA hash signing needs DSA among the signature algorithms.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_DSA_ALGORITHM))
                        return null;

                    return new DSA.NSignHash(); // вернуть алгоритм
                }
            }

            // проверить тип алгоритма
            if (type == typeof(IVerifyHash))
            {
                // RSA-проверка
                if (oid == "1.2.840.113549.1.1.1") 
                {
                    // The verifier is given this provider, unlike the hash signers above.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    return new RSA.NVerifyHash(this); // вернуть алгоритм
                }

                // DSA-проверка
                if (oid == "1.2.840.10040.4.1")
                {
                    // DSA hash verification uses the same signature-list check as DSA signing.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_DSA_ALGORITHM))
                        return null;

                    return new DSA.NVerifyHash(this); // вернуть алгоритм
                }
            }

            // проверить тип алгоритма
            if (type == typeof(ISignData))
            {
                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.2")
                {
                    // Each PKCS#1 signature identifier is turned into its digest identifier with
                    // NULL parameters. Here md2WithRSAEncryption maps to MD2, and the branches
                    // below map MD5, SHA-1, SHA-256, SHA-384 and SHA-512 the same way. Every one
                    // of them needs RSA in the signature list.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NSignData(Factory, 
                        new AlgorithmIdentifier("1.2.840.113549.2.2", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.4")
                {
                    // md5WithRSAEncryption signs an MD5 digest.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;
                        
                    // вернуть алгоритм
                    return new RSA.NSignData(Factory, 
                        new AlgorithmIdentifier("1.2.840.113549.2.5", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.5")
                {
                    // sha1WithRSAEncryption maps to the SHA-1 digest identifier.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NSignData(Factory, 
                        new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.11")
                {
                    // sha256WithRSAEncryption maps to SHA-256.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NSignData(Factory, 
                        new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.12")
                {
                    // sha384WithRSAEncryption maps to SHA-384.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NSignData(Factory, 
                        new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.13")
                {
                    // sha512WithRSAEncryption maps to SHA-512.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NSignData(Factory, 
                        new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", ASN1.Null.Instance));
                }

                // RSA-подпись - PSS
                if (oid == "1.2.840.113549.1.1.10")
                {
                    // RSASSA-PSS accepts only MGF1 and trailer field 1; anything else throws
                    // NotSupportedException after the RSA availability check. The hash identifier
                    // is passed whole with its own parameters, and the salt length is passed as an
                    // int, for example 32 for a 32-byte salt.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // параметры подписи
                    RSASSAPSSParams a = new RSASSAPSSParams(parameters.Parameters);

					// проверить параметры
					if (a.MaskGenAlgorithm.Algorithm.Value != "1.2.840.113549.1.1.8")
						throw new NotSupportedException();

					// проверить параметры
					if (a.TrailerField.Value.IntValue != 1) throw new NotSupportedException();

                    // вернуть алгоритм
                    return new RSA.NSignDataPSS(Factory, // хэш-алгоритм
                        a.HashAlgorithm, a.SaltLength.Value.IntValue);
                }

                // DSA-подпись с SHA-1
                if (oid == "1.2.840.10040.4.3")
                {
                    // dsa-with-sha1 is the only DSA data-signing identifier handled here, and it
                    // always uses SHA-1.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_DSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new DSA.NSignData(Factory, 
                        new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance));
                }
            }

            // проверить тип алгоритма
            if (type == typeof(IVerifyData))
            {
                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.2")
                {
                    // Data verification repeats the signing map, here md2WithRSAEncryption to MD2,
                    // but passes this provider where the signers pass the factory.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NVerifyData(this, 
                        new AlgorithmIdentifier("1.2.840.113549.2.2", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.4")
                {
                    // MD5 digest for md5WithRSAEncryption.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NVerifyData(this, 
                        new AlgorithmIdentifier("1.2.840.113549.2.5", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.5")
                {
                    // SHA-1 digest for sha1WithRSAEncryption.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NVerifyData(this, 
                        new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.11")
                {
                    // SHA-256 digest for sha256WithRSAEncryption.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NVerifyData(this, 
                        new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.12")
                {
                    // SHA-384 digest for sha384WithRSAEncryption.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NVerifyData(this, 
                        new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", ASN1.Null.Instance));
                }

                // рассчитать свёртку
                if (oid == "1.2.840.113549.1.1.13")
                {
                    // SHA-512 digest for sha512WithRSAEncryption.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NVerifyData(this, 
                        new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", ASN1.Null.Instance));
                }

                // RSA-подпись - PSS
                if (oid == "1.2.840.113549.1.1.10")
                {
                    // The PSS checks match signing: only MGF1 and trailer field 1 are accepted,
                    // and the salt length and full hash identifier go to the verifier.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // параметры подписи
                    RSASSAPSSParams a = new RSASSAPSSParams(parameters.Parameters);

					// проверить параметры
					if (a.MaskGenAlgorithm.Algorithm.Value != "1.2.840.113549.1.1.8")
						throw new NotSupportedException();

					// проверить параметры
					if (a.TrailerField.Value.IntValue != 1) throw new NotSupportedException();

                    // вернуть алгоритм
                    return new RSA.NVerifyDataPSS(this, // хэш-алгоритм
                        a.HashAlgorithm, a.SaltLength.Value.IntValue);
                }

                // DSA-подпись с SHA-1
                if (oid == "1.2.840.10040.4.3")
                {
                    // dsa-with-sha1 verification is likewise fixed to SHA-1.
                    if (!algs[NS.NCRYPT_SIGNATURE_OPERATION].Contains(NS.BCRYPT_DSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new DSA.NVerifyData(this, new AlgorithmIdentifier("1.3.14.3.2.26", ASN1.Null.Instance));
                }
            }

            // проверить тип алгоритма
            if (type == typeof(IKeyTransmit))
            {
                // проверить тип алгоритма
                if (oid == "1.2.840.113549.1.1.1")
                {
                    // Key transport handles only rsaEncryption and needs RSA in the encryption
                    // list. The sending side is given this provider.
                    if (!algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NKeyTransmit(this);
                }
            }

            // проверить тип алгоритма
            if (type == typeof(IKeyRecieve))
            {
                // проверить тип алгоритма
                if (oid == "1.2.840.113549.1.1.1")
                {
                    // The receiving side needs the same encryption-list entry and is built without
                    // a provider.
                    if (!algs[NS.NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION].Contains(NS.BCRYPT_RSA_ALGORITHM))
                        return null;

                    // вернуть алгоритм
                    return new RSA.NKeyRecieve();
                }
            }

            // проверить тип алгоритма
            if (type == typeof(IKeyAgreement))
            {
                // стандартные алгоритмы
                if (oid == "1.2.840.113549.1.9.16.3.10")
                {
                    // For SSDH this provider only confirms that DH is listed under secret
                    // agreement. It then hands construction to the general ANSI factory with the
                    // same parameters and requested type, and casts the result to IAlgorithm.
                    if (!algs[NS.NCRYPT_SECRET_AGREEMENT_OPERATION].Contains(NS.BCRYPT_DH_ALGORITHM))
                        return null;

                    // создать алгоритм
                    return (IAlgorithm)ANSI.Factory.Instance.CreateAlgorithm(
                        parameters, type);
                }

                // стандартные алгоритмы
                if (oid == "1.2.840.113549.1.9.16.3.5")
                {
                    // ESDH is handled the same way as SSDH: DH availability check first, then
                    // delegation to the ANSI factory.
                    if (!algs[NS.NCRYPT_SECRET_AGREEMENT_OPERATION].Contains(NS.BCRYPT_DH_ALGORITHM))
                        return null;

                    // создать алгоритм
                    return (IAlgorithm)ANSI.Factory.Instance.CreateAlgorithm(
                        parameters, type);
                }
            }

            // алгоритм не найден
            return null;
        }

        // открытый ключ по описателю
        public override SubjectPublicKeyInfo GetPublicKeyInfo(NKeyHandle hPublicKey)
        {
            // имя алгоритма
            string name = CAPI.CNG.Handle.GetParamS(hPublicKey, NS.NCRYPT_ALGORITHM_PROPERTY, 0);
            
            // проверить тип ключа
            if (name == NS.BCRYPT_RSA_ALGORITHM) return GetPublicKeyInfoRSA(hPublicKey);
            
            // открытый ключ DSA
            if (name == NS.BCRYPT_DSA_ALGORITHM) return GetPublicKeyInfoDSA(hPublicKey);

            // открытый ключ DH
            if (name == NS.BCRYPT_DH_ALGORITHM) return GetPublicKeyInfoDH(hPublicKey);

            // формат не поддерживается
            return base.GetPublicKeyInfo(hPublicKey);
        }

        // закрытый ключ по описателю
        public override IPrivateKey GetPrivateKey(IKeyFactory keyFactory, 
            CAPI.CNG.Container container, NKeyHandle hKeyPair)
        {
            // проверить алгоритм
            if (keyFactory.Oid == "1.2.840.113549.1.1.1")
            {
                // проверить наличие контейнера
                if (container != null) // с контейнером
                    return new RSA.NPrivateKey(
                        container, keyFactory, hKeyPair);

                // без контейнера
                return new RSA.NPrivateKey(this,
                    keyFactory, hKeyPair);
            }

            // проверить алгоритм
            if (keyFactory.Oid == "1.2.840.10040.4.1")
            {
                // проверить наличие контейнера
                if (container != null) // с контейнером
                    return new DSA.NPrivateKey(
                        container, keyFactory, hKeyPair);

                // без контейнера
                return new DSA.NPrivateKey(this,
                    keyFactory, hKeyPair);
            }

            // проверить алгоритм
            if (keyFactory.Oid == "1.2.840.10046.2.1")
            {
                // проверить наличие контейнера
                if (container != null) // с контейнером
                    return new DH.NPrivateKey(
                        container, keyFactory, hKeyPair);

                // без контейнера
                return new DH.NPrivateKey(this,
                    keyFactory, hKeyPair);
            }

            // ключ не найден
            return base.GetPrivateKey(keyFactory, container, hKeyPair);
        }
    }
}
