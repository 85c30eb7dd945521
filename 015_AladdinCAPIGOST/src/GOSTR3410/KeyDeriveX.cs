using System;
using Aladdin.Math;
using Aladdin.Math.Fp;

namespace Aladdin.CAPI.GOST.GOSTR3410
{
	///////////////////////////////////////////////////////////////////////////
	// Пара согласованных ключей по технологии VKO-С 
	///////////////////////////////////////////////////////////////////////////
	public class KeyDeriveX : IKeyDeriveX
	{
        #region IKeyDeriveX
        // сгенерировать случайные исходные данные
        public byte[] Generate(CAPI.IPublicKey publicKey, IRand rand)
		{
            // сгенерировать значение R как строку октетов длины 8
            byte[] random = new byte[8]; rand.Generate(random, 0, 8);

            // The 8 bytes are later read in reverse order as an unsigned integer UKM, so a value
            // of all zero bytes gives a zero scalar.
            return random;
        }

        // создать сессионный ключ
        public IKey DeriveKey(CAPI.IPrivateKey privateKey,
            CAPI.IPublicKey publicKey, byte[] random)
		{
			// преобразование типов
			IPrivateKey myPrivateKey = (IPrivateKey)privateKey;
			// The key pair and the curve parameters come from the private key's factory, so the
			// public key must lie on that same curve.
			IPublicKey otherPublicKey = (IPublicKey)publicKey;

			// открытый параметр домена, см. п. 5.2
			IKeyxParameters parameters = 
                (IKeyxParameters)privateKey.KeyFactory.Parameters;

            // скопировать и перевернуть значение R
            byte[] copy = (byte[])random.Clone(); Array.Reverse(copy);

            // преобразование типов
            BigInteger r = new BigInteger(1, copy);

			// получить параметры кривой
			BigInteger P = parameters.P;
			// The scalar is reduced modulo Q, so Q must be the order of the point group.
			BigInteger Q = parameters.Q;
			BigInteger A = parameters.A;
			BigInteger B = parameters.B;

			// подготовка для хеширования (координаты по размеру поля)
			int size = (P.BitLength + 7) / 8; byte[] binary = new byte[2 * size];

			// создать поле Fp и кривую над ним
			Curve Fp_E = new Curve(P, A, B); 
			
			// сформировать точку Q (нормировка не требуется)
            Point<BigInteger> Q_XY = new Point<BigInteger>(
				otherPublicKey.QX, otherPublicKey.QY
				);
			// вычислить V = (rd mod q) * Q
			Point<BigInteger> V = Fp_E.Multiply(Q_XY,
				myPrivateKey.D.Multiply(r).Mod(Q)
				);
			// ключ в обратной последовательности
			byte[] x = V.X.ToByteArrayU();
			byte[] y = V.Y.ToByteArrayU();

			// скопировать данные
			for (int i = 0; i < x.Length; i++) { binary[i] = x[x.Length - i - 1]; }
			// Each coordinate is written little-endian into its own half of the field size, x at
			// offset 0 and y at offset size. Coordinates shorter than size bytes leave the upper
			// bytes zero.
			for (int i = 0; i < y.Length; i++) { binary[i + size] = y[y.Length - i - 1]; }

			// создать алгоритм хеширования
			IHash hash = CreateHash(parameters);

			// вернуть сессионный ключ
			return Key.FromBinary(Crypto.HashData(hash, binary, 0, binary.Length));
		}
        #endregion

        // алгоритм хеширования ГОСТ Р 34.11-94 с параметрами ключа
        protected virtual IHash CreateHash(IKeyxParameters parameters)
        {
            return new GOSTR3411.Hash(parameters.SBox, parameters.H);
        }
    }
}
