/*
 * Builds RSA-PSS signing and verification over raw data. The hash algorithm is created by the
 * factory from the stored identifier. That hash is then wrapped, together with the mask generation
 * function, salt length and trailer field, in SignHashPSS or VerifyHashPSS. Both classes follow
 * the same path and hold the same five constructor values, so a change to one usually belongs in
 * the other.
 */
using System;
using Aladdin.ASN1.ISO;

#pragma warning disable 1591

namespace Aladdin.CAPI.ANSI.RSA
{
    #region SignDataPSS

    /// <summary>
    /// The constructor values are kept as given and are used only when the hash and signing
    /// algorithms are created.
    /// </summary>
    public class SignDataPSS : HashSignData
    {
        public SignDataPSS(IFactory factory, AlgorithmIdentifier parameters, IMGF maskAlgorithm,
            int saltLength, byte trailerField)
        {
            this.factory = factory;
            this.parameters = parameters;
            this.maskAlgorithm = maskAlgorithm;
            this.saltLength = saltLength;
            this.trailerField = trailerField;
        }

        /// <summary>
        /// The key factory argument is ignored and the stored identifier is always returned, which
        /// is why CreateSignAlgorithm can pass null.
        /// </summary>
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory) 
        {
            return parameters; 
        }

        /// <summary>
        /// The factory result is cast to IHash, and a null result becomes NotSupportedException, so
        /// the caller never receives a missing hash.
        /// </summary>
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // Обеспечить выполнение требований по безопасности
            AlgorithmIdentifier algorithmIdentifier = GetHashParameters(keyFactory);
            
            // Создать алгоритм хэширования
            IHash hash = (IHash)factory.CreateAlgorithm(algorithmIdentifier, 
                typeof(IHash));

            // Проверить наличие алгоритма хэширования
            if (hash == null) throw new NotSupportedException(); return hash;
        }

        /// <summary>
        /// Each call creates a new hash instance and a new SignHashPSS built from the stored PSS
        /// settings.
        /// </summary>
        protected override ISignHash CreateSignAlgorithm() 
        {
            // Создать алгоритм хэширования
            IHash hash = CreateHashAlgorithm(null);

            // Создать алгоритм подписи
            return new SignHashPSS(hash, maskAlgorithm, saltLength, trailerField);
        }

        // Фабрика алгоритмов
        private IFactory factory;

        // ASN1-параметры алгоритма
        private AlgorithmIdentifier parameters;

        // Порождающая функция
        private IMGF maskAlgorithm;

        // Длина случайного вектора в октетах
        private int saltLength;

        // Последний октет сообщения
        private Byte trailerField;
    }

    #endregion

    #region VerifyDataPSS

    public class VerifyDataPSS : HashVerifyData
    {
        public VerifyDataPSS(IFactory factory, AlgorithmIdentifier parameters, IMGF maskAlgorithm,
            int saltLength, byte trailerField)
        {
            this.factory = factory;
            this.parameters = parameters;
            this.maskAlgorithm = maskAlgorithm;
            this.saltLength = saltLength;
            this.trailerField = trailerField;
        }

        /// <summary>
        /// Same as the signing side: the key factory is ignored, so passing null is valid.
        /// </summary>
        protected override AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory)
        {
            return parameters;
        }

        /// <summary>
        /// A null result from the factory means the hash identifier is not supported, and it is
        /// reported as NotSupportedException.
        /// </summary>
        protected override IHash CreateHashAlgorithm(IKeyFactory keyFactory)
        {
            // Обеспечить выполнение требований по безопасности
            AlgorithmIdentifier algorithmIdentifier = GetHashParameters(keyFactory);

            // Создать алгоритм хэширования
            IHash hash = (IHash)factory.CreateAlgorithm(algorithmIdentifier,
                typeof(IHash));

            // Проверить наличие алгоритма хэширования
            if (hash == null) throw new NotSupportedException(); return hash;
        }

        /// <summary>
        /// Verification succeeds only if these PSS settings match those used to sign.
        /// </summary>
        protected override IVerifyHash CreateVerifyAlgorithm()
        {
            // Создать алгоритм хэширования
            IHash hash = CreateHashAlgorithm(null);

            // Создать алгоритм проверки подписи
            return new VerifyHashPSS(hash, maskAlgorithm, saltLength, trailerField);
        }

        // Фабрика алгоритмов
        private IFactory factory;

        // ASN1-параметры алгоритма
        private AlgorithmIdentifier parameters;

        // Порождающая функция
        private IMGF maskAlgorithm;

        // Длина случайного вектора в октетах
        private int saltLength;

        // Последний октет сообщения
        private Byte trailerField;
    }

    #endregion
}
