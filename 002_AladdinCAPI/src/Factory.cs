/*
 * Maps an algorithm identifier and a requested interface type to an algorithm object. It asks each
 * provider in Providers, in enumeration order, and returns the first non-null result. If none
 * answers, it builds a few composite schemes itself: PBMAC from PKIX, PBMAC1 and PBES2 from PKCS
 * #5, PBKDF2 (only when a key length is given and the HMAC-style MAC reports KeySize -1), S/MIME
 * key wrap, or any cipher wrapped as a key wrap. Each of these gets its inner hash, MAC, key
 * derivation or cipher by calling CreateAlgorithm again, so providers get first chance at every
 * component, and a null from any component makes the whole result null. The base Providers returns
 * a new empty dictionary on each read, so unless a subclass overrides it only these built-in cases
 * can succeed. Keys defaults to an empty array, and CreateGenerator to null.
 */
using System;
using System.Collections.Generic;

using Aladdin.Logging;

using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS5;

namespace Aladdin.CAPI
{
    /// <summary>Фабрика алгоритмов.</summary>
    public abstract class Factory : IFactory, IAlgorithms
    {
        /// <summary>Конструктор.</summary>
        [PublicAspect] protected Factory() {}

        /// <summary>Получить фабрику ключей.</summary>
        /// <param name="parameters">Параметры ключа.</param>
        /// <returns>Фабрика ключей.</returns>
        public abstract IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters);

        /// <summary>Поставщики, упорядоченные по приоритету.</summary>
        public virtual Dictionary<string, IProvider> Providers { get { return 
            new Dictionary<string,IProvider>(); } }

        /// <summary>Получить идентификаторы приложений.</summary>
        public virtual string[] Keys { get { return new string[0]; } }

        /// <summary>Создать генератор ключей.</summary>
        /// <param name="keyFactory">Фабрика ключей.</param>
        /// <param name="rand">Генератор псевдо-случайных чисел.</param>
        /// <returns>Генератор ключей.</returns>
        [PublicAspect] public virtual IKeyPairGenerator CreateGenerator(
            IKeyFactory keyFactory, IRand rand) { return null; }

        /// <summary>Создать алгоритм.</summary>
        /// <param name="parameters">Параметры алгоритма.</param>
        /// <param name="type">Тип интерфейса.</param>
        /// <param name="context">Контекст выполнения.</param>
        /// <returns>Алгоритм.</returns>
        [PublicAspect] public virtual IAlgorithm CreateAlgorithm(
            AlgorithmIdentifier parameters, Type type, params object[] context) 
        { 
            // перебрать поставщиков по приоритету 
            foreach (IProvider provider in Providers.Values)
            {
                // создать алгоритм у поставщика
                IAlgorithm algorithm = provider.CreateAlgorithm(
                    parameters, type, context
                );
                // вернуть результат
                if (algorithm != null) return algorithm;
            }
            // получить идентификатор алгоритма
            string algorithmId = parameters.Algorithm.Value;
            // для алгоритма формирования имитовставки
            if (type == typeof(IMac)) switch (algorithmId)
            {
            // поддержка алгоритма PBMAC из PKIX
            case "1.2.840.113533.7.66.13": 
            {
                // получить параметры алгоритма
                PBMParameter _p = new PBMParameter(parameters.Parameters);
                // создать функцию хэширования
                IHash hash = (IHash)CreateAlgorithm(_p.OWF, typeof(IHash)); 
                // создать алгоритм вычисления имитовставки
                IMac _mac = (IMac)CreateAlgorithm(_p.MAC, typeof(IMac)); 
                // проверить задание алгоритмов
                if (hash == null || _mac == null) return null;
                // выполнить преобразование 
                return new PBMACPKIX(_p.Salt.Value, 
                    hash, _p.IterationCount.Value.IntValue, _mac);
            }
            // поддержка алгоритма PBMAC1 из PKCS #5
            case "1.2.840.113549.1.5.14":
            {
                // получить параметры алгоритма
                PBMAC1Parameter _p = new PBMAC1Parameter(parameters.Parameters);
                // cоздать алгоритм формирования ключа
                IKeyDerive keyDeriv = 
                    (IKeyDerive)CreateAlgorithm(_p.KeyDerivationFunc, typeof(IKeyDerive)); 
                // cоздать алгоритм вычисления имитовставки
                IMac _mac = (IMac)CreateAlgorithm(_p.MessageAuthScheme, typeof(IMac)); 
                // проверить задание алгоритмов
                if (keyDeriv == null || _mac == null) return null;
                // выполнить преобразование 
                return new PBMAC1(keyDeriv, _mac);
            }
            } // разбор алгоритмов вычисления имитовставок

            // для алгоритма шифрования данных
            if (type == typeof(ICipher)) switch (algorithmId)
            {
            // поддержка алгоритма PBES2 из PKCS #5
            case "1.2.840.113549.1.5.13":
            {
                // получить параметры алгоритма
                PBES2Parameter _p = new PBES2Parameter(parameters.Parameters);
                // cоздать алгоритм формирования ключа
                IKeyDerive keyDeriv = 
                    (IKeyDerive)CreateAlgorithm(_p.KeyDerivationFunc, typeof(IKeyDerive)); 
                // cоздать алгоритм шифрования данных
                ICipher _cipher = (ICipher)CreateAlgorithm(_p.EncryptionScheme, typeof(ICipher)); 
                // проверить задание алгоритмов
                if (keyDeriv == null || _cipher == null) return null;
                // выполнить преобразование 
                return new PBES2(keyDeriv, _cipher);
            }
            } // разбор алгоритмов шифрования

            // для алгоритма  формирования ключа
            if (type == typeof(IKeyDerive)) switch (algorithmId)
            {
            // поддержка алгоритма PBKDF2 из PKCS #5
            case "1.2.840.113549.1.5.12":
            {
                // получить параметры алгоритма
                PBKDF2Parameter _p = new PBKDF2Parameter(parameters.Parameters);
                // необходимо наличие длины ключа
                if (_p.KeyLength == null) return null;
                // создать алгоритм формирования PRF
                IMac mac = (IMac)CreateAlgorithm(_p.PRF, typeof(IMac)); 
                // проверить задание алгоритмов
                if (mac == null || mac.KeySize != -1) return null;
                // создать соответствующую функцию PRF
                IPRF prf = new PRFHMAC(mac); 
                // получить значение соли
                OctetString salt = new OctetString(_p.Salt);
                // получить длину выводимого ключа
                int keyLen = _p.KeyLength.IntValue;
                // выполнить преобразование 
                return new PBKDF2(prf, salt.Value, 
                    _p.IterationCount.Value.IntValue, keyLen);
            }
            } //  разбор алгоритмов формирования ключа

            // создать алгоритм шифрования ключа
            if (type == typeof(IKeyWrap)) 
            {
                // для алгоритма S/MIME 
                if (algorithmId == "1.2.840.113549.1.9.16.3.9")
                {
                    // получить алгоритм 
                    AlgorithmIdentifier algID = 
                        new AlgorithmIdentifier(parameters.Parameters); 
                    // получить алгоритм зашифрования
                    IBlockCipher cipher = 
                        (IBlockCipher)CreateAlgorithm(algID, typeof(ICipher));
                    // проверить наличие алгоритма
                    if (cipher == null) return null;
                    // выполнить преобразование 
                    return new WrapSMIME(cipher.BlockEngine, cipher.IV);
                }
                // попробовать получить алгоритм шифрования
                ICipher simpleCipher = 
                    (ICipher)CreateAlgorithm(parameters, typeof(ICipher));
                // выполнить преобразование
                if (simpleCipher != null) return new CipherKeyWrap(simpleCipher);
            }
            // Null means "not supported" and is the common fallthrough. It is reached when no
            // provider answered and the pair of identifier and type matches none of the cases
            // above, for example an IHash request with an identifier no provider knows. It is also
            // reached for IKeyWrap when the identifier could not be built as a plain ICipher
            // either. The composite branches test their recursive results for null and return null
            // themselves, so one missing component, such as the encryption scheme inside PBES2,
            // makes the whole request fail without an exception.
            return null;
        }
    }
}
