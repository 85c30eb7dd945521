/*
 * Builds one combined key pair from two separate pairs: a key-exchange pair and a signing pair.
 * Each is made by its own generator from the plain STB 11762 namespace, and both generators share
 * this generator's random source and factories. The public and private values of the two pairs are
 * then joined into one PublicKey and one PrivateKey, with the signing value placed first. SignHash
 * and VerifyHash take the signing part back out of such keys through their Sign property.
 */
using Aladdin.ASN1;
using Aladdin.CAPI;

namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
	///////////////////////////////////////////////////////////////////////////
	// Генератор ключевых пар
	///////////////////////////////////////////////////////////////////////////
	public class KeyPairGenerator : SoftwareKeyPairGenerator
	{
		///////////////////////////////////////////////////////////////////////
		// Конструктор
		///////////////////////////////////////////////////////////////////////
		public KeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory)
			: base(rand, factory, keyFactory) 
		{
		}

		//////////////////////////////////////////////////////////////////////
		// Генерация ключевой пары
		///////////////////////////////////////////////////////////////////////
		public override void Generate(KeyUsage keyUsage, 
			out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey)
		{		
			// выделить параметры
			IParameters parameters = 
				(IParameters)KeyFactory.Parameters;

			// получить параметры алгоритмов
			_ = parameters.KeyX;
			_ = parameters.Sign;

			// создать генераторы ключевых пар
			ISoftwareKeyPairGenerator keyxGenerator = 
				new Aladdin.CAPI.STB.STB11762.KeyxKeyPairGenerator(Rand, Factory, KeyFactory);

			// Both generators use the same Rand, so they draw from one random stream in the order
			// they are called.
			ISoftwareKeyPairGenerator signGenerator = 
				new Aladdin.CAPI.STB.STB11762.SignKeyPairGenerator(Rand, Factory, KeyFactory);
			
			// ключи
			CAPI.IPublicKey keyxKey = null;    CAPI.IPrivateKey keyxPrivateKey = null;
			CAPI.IPublicKey signKey = null;    CAPI.IPrivateKey signPrivateKey = null;

			// сгенерировать ключевые пары
			keyxGenerator.Generate(KeyUsage.keyEncipherment, 
				out keyxKey, out keyxPrivateKey);

			// The key-exchange pair is made before this one, so it takes its random bytes from the
			// stream first.
			signGenerator.Generate(KeyUsage.digitalSignature, 
				out signKey, out signPrivateKey);

			// выполнить преобразование
			publicKey = new PublicKey(
				KeyFactory, 
				((Aladdin.CAPI.STB.STB11762.IPublicKey)signKey).PublicValue, 
				((Aladdin.CAPI.STB.STB11762.IPublicKey)keyxKey).PublicValue
			);

			// The casts need both generators to return STB 11762 key types. The signing value
			// comes before the key-exchange value, the same order as in the public key above.
			privateKey = new PrivateKey(
				Factory, 
				KeyFactory, 
				((Aladdin.CAPI.STB.STB11762.IPrivateKey)signPrivateKey).PrivateValue, 
				((Aladdin.CAPI.STB.STB11762.IPrivateKey)keyxPrivateKey).PrivateValue
			);
		}
	}
}
