using System;
using System.IO;
using Microsoft.Win32;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.PBE;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI;
using Aladdin.CAPI.GOST.NortaVio;
using Aladdin.CAPI.STB.Elbezo;
using Aladdin.CAPI.ANSI;

namespace Aladdin.CAPI.PBE
{
	/////////////////////////////////////////////////////////////////////
	// Программный криптографический провайдер
	/////////////////////////////////////////////////////////////////////
	public class Provider : SoftwareProvider
	{
		// Конструктор
		public Provider(IFactory factory) : base(factory, ScopeSystem, ScopeUser)
		{
			// Until SetCulture is called, new containers are encrypted for the RSA OID.
			keyOID = "1.2.840.113549.1.1.1"; // по умолчанию
		}

		// Имя криптографического провайдера
		public override string Name { get { return "PBE Cryptographic Provider"; } }

		// Установить идентификатор алгоритма для шифрования закрытого ключа
		public void SetCulture(string keyOID, IRand rand, IRand randX)
		{
			// The OID is not validated here; an unsupported value only fails later, when a
			// container is created.
			this.keyOID = keyOID;

			// The two generators are registered under separate roles, X9.31 and
			// content-encryption-key generation.
			SetRand(RandType.Default, rand);
			SetRand(RandType.Enhanced, randX);
		}

		// Алгоритм по заданному идентификатору 
		private static ICulture Culture(string keyOID, IRand rand)
		{
			if (keyOID == "1.2.643.2.2.19")                 return new CultureGost2001();   else
			if (keyOID == "1.3.6.1.4.1.12656.1.33")         return new STB.Elbezo.Culture(); else
			if (keyOID == "1.3.6.1.4.1.12656.1.37")         return new STB.Elbezo.Culture(); else
			if (keyOID == "1.2.840.113549.1.1.1")           return new ANSI.Culture();      else
				throw new NotSupportedException();
		}

		// Алгоритм хеширования
		public IHash HashAlgoritm(ICulture culture, string keyOID)
		{
			// параметры алгоритма 
			AlgorithmIdentifier ai = culture.HashParameters(null);

			// создать алгоритм хеширования по имени
			IHash hash = (IHash)((IAlgorithms)Factory).CreateAlgorithm(ai, typeof(IHash));

			// вернуть алгоритм
			if (hash != null) return hash; 

			// не найден
			throw new NotSupportedException();
		}

		// Алгоритм выработки имитовставки
		public IMac MacAlgoritm(ICulture culture, string keyOID)
		{
			// For the RSA OID the MAC is fixed to CBC-MAC with Triple DES and the culture's MAC
			// parameters are not consulted.
			if (keyOID == "1.2.840.113549.1.1.1") return new CBCMACTDES();

			// параметры алгоритма 
			AlgorithmIdentifier ai = culture.MacParameters(null);

			// создать алгоритм по имени
			IMac hmac = (IMac)((IAlgorithms)Factory).CreateAlgorithm(ai, typeof(IMac));

			// вернуть алгоритм
			if (hmac != null) return hmac; 

			// не найден
			throw new NotSupportedException();
		}

		// Алгоритм симметричного шифрования
		public ICipher CipherAlgoritm(ICulture culture, string keyOID)
		{
			// параметры алгоритма 
			AlgorithmIdentifier ai = culture.CipherParameters(null); 

			// создать алгоритм по имени
			ICipher gostKXTS = (ICipher)((IAlgorithms)Factory).CreateAlgorithm(ai, typeof(ICipher));

			// вернуть алгоритм
			if (gostKXTS != null) return gostKXTS; 

			// не найден
			throw new NotSupportedException();
		}

		// Получить алгоритм защиты ключей
		public IKeyWrap KeyWrapAlgorithm(string keyOID)
		{
			// по идентификатору алгоритма
			ICulture culture = Culture(keyOID, null);

			// алгоритмы выработки кода аутентификации и шифрования
			IHash hash     = HashAlgoritm    (culture, keyOID);
			// The hash, MAC and cipher all come from the same culture, so they always match the
			// key's algorithm.
			IMac  mac      = MacAlgoritm     (culture, keyOID);
			ICipher cipher = CipherAlgoritm  (culture, keyOID);

			// создать механизм защиты ключей
			return new KeyWrap(keyOID, hash, mac, cipher);
		}

		// Перечислить контейнеры
		public override string[] EnumerateContainers(string directory)
		{
			// Only files with the .pbe extension in the directory itself are listed, not those in
			// subdirectories; the full paths are returned.
			return System.IO.Directory.GetFiles(directory, "*.pbe"); 
		}

		// Перечислить контейнеры
		public override string[] EnumerateContainers(RegistryKey key)
		{
			// Every value name under the key is listed as a container, whatever its contents.
			return key.GetValueNames();
		}

		// Создать контейнер
		protected override byte[] CreateContainer(string password)
		{
			// зашифровать данные контейнера
			PbeContainer container = EncryptContainer(keyOID, new byte[0], new byte[0], password);

			// закодировать в байтовую строку - обязательно ASCII
			return System.Text.Encoding.ASCII.GetBytes(
						Convert.ToBase64String(container.Encoded)
					);
		}

		// Открыть контейнер
		public override SoftwareContainer OpenContainer(ContainerInfo info, Stream stream, PasswordCallback callback)
		{
			// создать прочитанный контейнер
			return new Container(info, stream, callback);
		}

		// Зашифровать контейнер
		public PbeContainer EncryptContainer(string keyOID, byte[] certificate, byte[] privateKey, string password)
		{
			// создать алгоритм защиты ключей
			KeyWrap keyWrap = (KeyWrap)KeyWrapAlgorithm(keyOID);

			// преобразовать пароль в последовательность байт
			byte[] pwd = System.Text.Encoding.Unicode.GetBytes(password);

			// подготовить дополнительные данные
			byte[] data = new PbeData(new Integer(1), new OctetString(certificate)).Encoded;

			// зашифровать контейнер
			return keyWrap.EncryptContainer(pwd, privateKey, data); 
		}

		// Расшифровать контейнер
		public byte[] DecryptContainer(PbeContainer container, string password)
		{
			// создать алгоритм защиты ключей
			KeyWrap keyWrap = (KeyWrap)KeyWrapAlgorithm(container.OID.Value);

			// преобразовать пароль в последовательность байт
			byte[] pwd = System.Text.Encoding.Unicode.GetBytes(password);

			// расшифровать контейнер
			byte[] data; return keyWrap.DecryptContainer(pwd, container, out data);
		}

		// Создать самоподписанный сертификат
		public Certificate CreateCertificate(string keyOID, IRand rand, IPublicKey publicKey, IPrivateKey privateKey, string subjectName, DateTime notBefore, DateTime notAfter)
		{
			// идентификатор алгоритма подписи
			ICulture culture = Culture(keyOID, rand);

			// The generator is copied into a local so that the anonymous method below captures it.
			IRand x = rand;

			// создать датчик случайных чисел
			GenerateRandomBytes rbg = delegate(byte[] data, int off, int len) { x.Generate(data, off, len); };

			// создать серийный номер
			BigInteger serialNumber = new BigInteger(63, rbg);

			// параметры алгоритма подписи
			AlgorithmIdentifier algSc = culture.SignParameters(keyOID, null);

			// закодированное имя
			IEncodable algName = PKI.EncodeDistinguishedName(subjectName);

			// создать самоподписанный сертификат
			return PKI.CreateSelfSignedCertificate
				(privateKey.Provider.Factory, x, serialNumber, algName, publicKey, notBefore, notAfter, KeyUsage.keyEncipherment, (Extensions)null, algSc, privateKey);  
		}

		// Настройки провайдера
		private static readonly string DefaultKey;
		/// <summary>
		/// The static constructor runs before the instance constructor's base call reads
		/// ScopeSystem and ScopeUser, so both scopes are built before any provider exists.
		/// </summary>
		static Provider()
		{
			// The same subkey path is opened under both HKLM and HKCU, giving a machine-wide and a
			// per-user scope.
			DefaultKey = "SOFTWARE\\Aladdin\\CAPI\\PBE";

			// сформировать области реестра
			ScopeSystem = new RegistryScope(Registry.LocalMachine, DefaultKey);
			ScopeUser   = new RegistryScope(Registry.CurrentUser,  DefaultKey);
		}
		private static readonly RegistryScope ScopeSystem;
		private static readonly RegistryScope ScopeUser;

		// Идентификатор криптографического алгоритма
		private string keyOID;
	};
};
