/*
 * Wraps the library's streaming algorithm interfaces in one-shot helpers for random keys, hashing,
 * MAC, block transforms, signing and verification, and adds helpers for generating, importing and
 * listing key pairs and certificates. Each data helper calls the algorithm's Init, then Update or
 * Transform, then Finish on a single byte range and returns the finished result. EncryptData and
 * DecryptData get a transform from the cipher and pass it to TransformData. The key-pair and
 * certificate helpers go through a container, its store's provider, or a new software provider.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    //
    // Функции криптографии
    //
    public static class Crypto
    {
        /// <summary>
        /// Fills a new array of keySize bytes from rand and wraps it with Key.FromBinary.
        /// </summary>
        [Debug] public static IKey GenerateKey(IRand rand, int keySize)
        {
            // сгенерировать данные
            var data = new byte[keySize]; rand.Generate(data, 0, keySize);

            // вернуть секретный ключ
            return Key.FromBinary(data);
        }

        /// <summary>
        /// The result buffer is sized from the algorithm's HashSize, and Finish writes into it at
        /// offset 0. The algorithm is re-initialised on each call, so one instance can be reused
        /// across calls.
        /// </summary>
        [Debug] public static byte[] HashData(IHash algorithm, byte[] data, int dataOff, int dataLen)
        {
            // создать буфер для хэш-значения
            var hash = new byte[algorithm.HashSize];

            // выполнить операцию
            algorithm.Init(); algorithm.Update(data, dataOff, dataLen); algorithm.Finish(hash, 0);

            // вернуть хэш-значение
            return hash;
        }

        /// <summary>
        /// Works like HashData, except Init receives the key. The tag length comes from the MAC's
        /// HashSize.
        /// </summary>
        [Debug] public static byte[] MacData(IMac algorithm, IKey key, byte[] data, int dataOff, int dataLen)
        {
            // создать буфер для тэга имитовставки 
            var hash = new byte[algorithm.HashSize];

            // выполнить операцию
            algorithm.Init(key); algorithm.Update(data, dataOff, dataLen); algorithm.Finish(hash, 0);

            // вернуть имитовставку
            return hash;
        }

        /// <summary>
        /// Splits the input into whole blocks and a tail. With BlockSize 16 and dataLen 37, inLen
        /// is 32, so Transform gets 32 bytes, Finish gets the remaining 5, and the buffer holds 48
        /// bytes.
        /// </summary>
        [Debug] public static byte[] TransformData(ITransform algorithm, byte[] data, int dataOff, int dataLen)
        {
            // определить размер обрабатываемой части
            var inLen = (dataLen/algorithm.BlockSize) * algorithm.BlockSize;

            // создать буфер для зашифрования данных
            var output = new byte[inLen + algorithm.BlockSize]; 

            // выполнить обработку данных
            algorithm.Init(); 
            // outLen counts the bytes Transform wrote. Finish appends its output right after them,
            // at that offset.
            int outLen = algorithm.Transform(data, dataOff, inLen, output, 0);

            // завершить обработку данных
            outLen += algorithm.Finish(data, dataOff + inLen, dataLen - inLen, output, outLen);
            // Trims the spare room of the one-block buffer so that the result holds only the bytes
            // actually produced.
            Array.Resize(ref output, outLen); return output;
        }

        /// <summary>
        /// All block splitting and finishing are done by TransformData.
        /// </summary>
        [Debug] public static byte[] EncryptData(ICipher algorithm, IKey key, byte[] data, int dataOff, int dataLen)
        {
            // зашифровать данные
            var encryption = algorithm.GetEncryption(key); return TransformData(encryption, data, dataOff, dataLen);
        }

        /// <summary>
        /// Mirrors EncryptData, using the cipher's decryption transform.
        /// </summary>
        [Debug] public static byte[] DecryptData(ICipher algorithm, IKey key, byte[] data, int dataOff, int dataLen)
        {
            // расшифровать данные
            var decryption = algorithm.GetDecryption(key); return TransformData(decryption, data, dataOff, dataLen);
        }

        /// <summary>
        /// The same rand is passed both to Init and to Finish, and Finish returns the signature.
        /// </summary>
        [Debug] public static byte[] SignData(ISignData algorithm, IPrivateKey key, IRand rand, byte[] data, int dataOff, int dataLen)
        {
            // выработать подпись
            algorithm.Init(key, rand); algorithm.Update(data, dataOff, dataLen); return algorithm.Finish(rand);
        }

        /// <summary>
        /// Any exception thrown by Init, Update or Finish, including one caused by a malformed
        /// signature, is reported as false. A caller therefore cannot tell a failure apart from a
        /// signature that does not match.
        /// </summary>
        [Debug] public static bool VerifyData(IVerifyData algorithm, IPublicKey key, byte[] data, int dataOff, int dataLen, byte[] signature)
        {
            // проверить подпись
            try { algorithm.Init(key, signature); algorithm.Update(data, dataOff, dataLen); return algorithm.Finish(); }
            catch { return false; }
        }

        /// <summary>
        /// Throws NotSupportedException when the factory has no key factory for the parameters, or
        /// when the container's store provider cannot create a generator for it. Otherwise it
        /// returns whatever the generator's Generate returns.
        /// </summary>
        [Debug] public static byte[] GenerateKeyPair(
            IFactory factory, AlgorithmIdentifier keyParameters, KeyUsage keyUsage, KeyFlags keyFlags, Container container, 
            out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            // создать генератор ключей
            var keyFactory = factory.GetKeyFactory(keyParameters); if (keyFactory == null) throw new NotSupportedException();

            // получить провайдер
            var provider = container.Info.Store.Provider;

            // создать генератор
            var generator = provider.CreateGenerator(keyFactory); if (generator == null) throw new NotSupportedException();

            // сгенерировать пару ключей
            return generator.Generate(keyUsage, keyFlags, container, out publicKey, out privateKey);
        }

        /// <summary>
        /// Builds a fresh software provider and gives it rand as both its Default and Enhanced
        /// source. The generator is cast to ISoftwareKeyPairGenerator, so a generator of any other
        /// type raises InvalidCastException.
        /// </summary>
        [Debug] public static void GenerateKeyPair(
            IFactory factory, IRand rand, AlgorithmIdentifier keyParameters, KeyUsage keyUsage, 
            out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            // создать генератор ключей
            var keyFactory = factory.GetKeyFactory(keyParameters); if (keyFactory == null) throw new NotSupportedException();

            // выбрать программный провайдер
            var provider = new SoftwareProvider(factory, null, null);

            // задать генератор случайных чисел
            provider.SetRand(RandType.Default, rand); provider.SetRand(RandType.Enhanced, rand);

            // создать генератор
            var generator = (ISoftwareKeyPairGenerator)provider.CreateGenerator(keyFactory);

            // сгенерировать пару ключей
            generator.Generate(keyUsage, out publicKey, out privateKey);
        }

        /// <summary>
        /// The returned keys are not the ones passed in: they are read back from the container
        /// under the identifier that SetKeyPair returned.
        /// </summary>
        [Debug] public static byte[] ImportKeyPair(
            IPublicKey publicKey, IPrivateKey privateKey, IRand rand, Container container, KeyUsage keyUsage, KeyFlags keyFlags, 
            out IPublicKey publicImportKey, out IPrivateKey privateImportKey)
        {
            // установить ключевую пару
            var identifier = container.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey);

            // получить ключи
            publicImportKey = container.GetPublicKey(identifier); privateImportKey = container.GetPrivateKey(identifier); 
            
            // вернуть идентификатор ключевой пары
            return identifier;
        }

        /// <summary>
        /// Same as the overload below, but the key identifiers are discarded.
        /// </summary>
        [Debug] public static Certificate[] EnumerateCertificates(ContainerInfo info, KeyUsage keyUsage, Authentication authentication)
        {
            // указать выходной параметр
            byte[][] keyIDs; 
            
            // вернуть список сертификатов
            return EnumerateCertificates(info, keyUsage, authentication, out keyIDs);
        }

        /// <summary>
        /// The container is opened for reading only and is disposed when the array is returned.
        /// keyIDs lists every identifier, but identifiers without a certificate are skipped, so
        /// keyIDs can be longer than the result and its indices need not match.
        /// </summary>
        [Debug] public static Certificate[] EnumerateCertificates(ContainerInfo info, KeyUsage keyUsage, Authentication authentication, out byte[][] keyIDs)
        {
            // создать список сертификатов
            var certificates = new List<Certificate>(); using (var container = info.Store.OpenContainer(info, FileAccess.Read, authentication))
            {
                // перечислить сертификаты
                keyIDs = container.GetKeyIDs(keyUsage); foreach (var identifier in keyIDs)
                {
                    // получить сертификат
                    var certificate = container.GetCertificate(identifier); if (certificate != null) certificates.Add(certificate);
                }

                // вернуть список сертификатов
                return certificates.ToArray();
            }
        }
    }
}
