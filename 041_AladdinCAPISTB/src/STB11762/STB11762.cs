using System;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using PostSharp;

namespace Aladdin.CAPI.STB.STB11762
{
    /// <summary>
    /// <para xml:lang="ru">Открытый ключ алгоритма STB 1176.2</para>
    /// </summary>
    [PublicAPI]
    public class PublicKey : Aladdin.CAPI.PublicKey, IPublicKey
    {
        #region Реализация
        /// <summary>
        /// Holds the public value for this key's domain parameters; the constructor stores it as
        /// given, without a range check against those parameters.
        /// </summary>
        private BigInteger y;
        #endregion

        /// <summary>
        /// <para xml:lang="ru">Создает открытый ключ алгоритма STB 1176.2</para>
        /// </summary>
        /// 
        /// <param name="keyFactory">
        /// <para xml:lang="ru">Фабрика ключей</para>
        /// </param>
        /// 
        /// <param name="y">
        /// <para xml:lang="ru">Соответствующий числовой параметр</para>
        /// </param>
        [PublicAPI]
        public PublicKey(IKeyFactory keyFactory, BigInteger y)
            : base(keyFactory)
        {
            // No null or range check is made here, so a key built from an invalid value only fails
            // later, when it is used.
            this.y = y;
        }

        /// <summary>
        /// <para xml:lang="ru">Открытый ключ</para>
        /// </summary>
        public BigInteger Y
        {
            // Returns the stored reference itself; no copy is made.
            get { return y; }
        }
        // открытое значение
        BigInteger IPublicKey.PublicValue { get { return y; } }
    }

    /// <summary>
    /// <para xml:lang="ru">Закрытый ключ алгоритма STB 1176.2</para>
    /// </summary>
    [PublicAPI]
    public class PrivateKey : Aladdin.CAPI.PrivateKey, IPrivateKey
    {
        #region Реализация
        /// <summary>
        /// Private value. The constructor stores it as given, and callers receive it unchanged
        /// through X, so its handling follows the handling of this object.
        /// </summary>
        private BigInteger x;
        #endregion

        /// <summary>
        /// <para xml:lang="ru">Создает закрытый ключ алгоритма STB 1176.2</para>
        /// </summary>
        /// 
        /// <param name="factory">
        /// <para xml:lang="ru">Контекст алгоритма</para>
        /// </param>
        /// 
        /// <param name="keyFactory">
        /// <para xml:lang="ru">Фабрика ключей</para>
        /// </param>
        /// 
        /// <param name="x">
        /// <para xml:lang="ru">Соответствующий числовой параметр</para>
        /// </param>
        [PublicAPI]
        public PrivateKey(IFactory factory, IKeyFactory keyFactory, BigInteger x)
            : base(factory, keyFactory)
        {
            // No null or range check is made here, so a key built from an invalid value only fails
            // later, when it is used.
            this.x = x;
        }

        /// <summary>
        /// <para xml:lang="ru">Закрытый ключ</para>
        /// </summary>
        public BigInteger X
        {
            // Returns the stored reference itself; no copy is made.
            get { return x; }
        }
        // секретное значение
        BigInteger IPrivateKey.PrivateValue { get { return x; } }
    }

    /// <summary>
    /// <para xml:lang="ru">Генератор ключевых пар алгоритма STB 1176.2 (ЭЦП)</para>
    /// </summary>
    [PublicAPI]
    public class SignKeyPairGenerator : SoftwareKeyPairGenerator
    {
        /// <summary>
        /// <para xml:lang="ru">Создает генератор ключевых пар алгоритма STB 1176.2 (ЭЦП)</para>
        /// </summary>
        /// 
        /// <param name="rand">
        /// <para xml:lang="ru">Генератор случайных чисел</para>
        /// </param>
        /// 
        /// <param name="factory">
        /// <para xml:lang="ru">Контекст алгоритма</para>
        /// </param>
        /// 
        /// <param name="keyFactory">
        /// <para xml:lang="ru">Фабрика ключей</para>
        /// </param>
        [PublicAPI]
        public SignKeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
            : base(rand, factory, keyFactory) {}

        // сгенерировать ключевую пару: 0 < x < q, y = a^x mod p
        public override void Generate(KeyUsage keyUsage, 
            out Aladdin.CAPI.IPublicKey publicKey, out Aladdin.CAPI.IPrivateKey privateKey)
        {
            ISignParameters parameters = (ISignParameters)KeyFactory.Parameters;

            BigInteger x = BigInteger.Zero; 
            while (x.SignValue == 0 || x >= parameters.SubgroupOrder)
            {
                x = new BigInteger(parameters.OrderBits, new GenerateRandomBytes(Rand.Generate));
            }
            BigInteger y = parameters.Base.MontgomeryPower(x, parameters.Modulus);

            publicKey = new PublicKey(KeyFactory, y); privateKey = new PrivateKey(Factory, KeyFactory, x);
        }
    }

    /// <summary>
    /// <para xml:lang="ru">Генератор ключевых пар алгоритма STB 1176.2 (ОВК)</para>
    /// </summary>
    [PublicAPI]
    public class KeyxKeyPairGenerator : SoftwareKeyPairGenerator
    {
        /// <summary>
        /// <para xml:lang="ru">Создает генератор ключевых пар алгоритма STB 1176.2 (ОВК)</para>
        /// </summary>
        /// 
        /// <param name="rand">
        /// <para xml:lang="ru">Генератор случайных чисел</para>
        /// </param>
        /// 
        /// <param name="factory">
        /// <para xml:lang="ru">Контекст алгоритма</para>
        /// </param>
        /// 
        /// <param name="keyFactory">
        /// <para xml:lang="ru">Фабрика ключей</para>
        /// </param>
        [PublicAPI]
        public KeyxKeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
            : base(rand, factory, keyFactory) {}

        // сгенерировать ключевую пару: x из R бит, y = g^x mod p
        public override void Generate(KeyUsage keyUsage, 
            out Aladdin.CAPI.IPublicKey publicKey, out Aladdin.CAPI.IPrivateKey privateKey)
        {
            IKeyxParameters parameters = (IKeyxParameters)KeyFactory.Parameters;

            BigInteger x = BigInteger.Zero; 
            while (x.SignValue == 0)
            {
                x = new BigInteger(parameters.OrderBits, new GenerateRandomBytes(Rand.Generate));
            }
            BigInteger y = parameters.Generator.MontgomeryPower(x, parameters.Modulus);

            publicKey = new PublicKey(KeyFactory, y); privateKey = new PrivateKey(Factory, KeyFactory, x);
        }
    }

    /// <summary>
    /// <para xml:lang="ru">Подпись хэш-значения алгоритмом STB 1176.2</para>
    /// </summary>
    [PublicAPI]
    public class SignHash : ISignHash
    {
        /// <summary>
        /// <para xml:lang="ru">Вычислить подпись хэш-значения</para>
        /// </summary>
        /// 
        /// <param name="privateKey">
        /// <para xml:lang="ru">Закрытый ключ</para>
        /// </param>
        /// 
        /// <param name="rand">
        /// <para xml:lang="ru">Генератор случайных чисел</para>
        /// <para xml:lang="en">Random number generator</para>
        /// </param>
        /// 
        /// <param name="hashParameters">
        /// <para xml:lang="ru">Параметры хэширования</para>
        /// </param>
        /// 
        /// <param name="data">
        /// <para xml:lang="ru">Хэш значение данных</para>
        /// </param>
        /// <returns>
        /// <para xml:lang="ru">Подпись хэш-значения</para>
        /// </returns>
        [PublicAPI]
        public byte[] Sign(Aladdin.CAPI.IPrivateKey privateKey, IRand rand, Aladdin.ASN1.ISO.AlgorithmIdentifier hashParameters, byte[] data)
        {
            // создать алгоритм
            ISignData algorithm = new SignData();

            // выработать подпись
            while (true)
            {
                // обработать исключения
                try
                {
                    // вычислить подпись
                    return Crypto.SignData(algorithm, privateKey, rand, data, 0, data.Length);
                }
                // обработать исключения
                catch (InvalidOperationException) {}
            }
        }
    }

    /// <summary>
    /// <para xml:lang="ru">Проверка подписи хеш-значения алгоритмом STB 1176.2</para>
    /// </summary>
    [PublicAPI]
    public class VerifyHash : IVerifyHash
    {
        /// <summary>
        /// <para xml:lang="ru">Проверить подпись хэш значения</para>
        /// </summary>
        /// 
        /// <param name="publicKey">
        /// <para xml:lang="ru">Открытый ключ</para>
        /// </param>
        /// 
        /// <param name="hashParameters">
        /// <para xml:lang="ru">Параметры хэширования</para>
        /// </param>
        /// 
        /// <param name="data">
        /// <para xml:lang="ru">Данные</para>
        /// </param>
        /// 
        /// <param name="signature">
        /// <para xml:lang="ru">Цифровая подпись</para>
        /// </param>
        /// <returns>
        /// <para xml:lang="ru">Возвращается <c>true</c>, если подпись верна</para>
        /// </returns>
        [PublicAPI]
        public bool Verify(Aladdin.CAPI.IPublicKey publicKey, Aladdin.ASN1.ISO.AlgorithmIdentifier hashParameters, byte[] data, byte[] signature)
        {
            // создать алгоритм
            IVerifyData algorithm = new VerifyData();

            // проверить подпись
            return Crypto.VerifyData(algorithm, publicKey, data, 0, data.Length, signature);
        }
    }
}
