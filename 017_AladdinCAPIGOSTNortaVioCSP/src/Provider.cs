using System;
using System.Runtime.InteropServices;

using Aladdin.CAPI;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.NortaVio.CSP.GOST28147;
using Aladdin.CAPI.GOST.NortaVio.CSP.GOSTR3410;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    /// <summary>
    /// CryptoAPI provider for GOST R 34.10-2001 with registry and smart-card key stores.
    /// </summary>
    public partial class Provider : Aladdin.CAPI.CSP.Provider
    {
        public Provider(IFactory factory, String provaider_name)
            : base(factory, 75, provaider_name)
        {
            // If a store fails to build, the base is disposed before rethrowing, so the provider
            // handle does not leak from a half-built object.
            try
            {
                // создать хранилища - перечислим сначала их, чтобы
                // при удалении Dispose освобождался в обратном порядке
                regStore = new RegistryStore(this);

                // для смарт-карт
                scardStore = new CSP.SCardStore(this);

                m_fkc_scard_store = new CFkcSmartCardStore(this);
            }
            catch
            {
                // убить созданный объект
                base.Dispose(true); throw;
            }
        }

        public Provider(IFactory factory, uint provNumber, string provName) 
        : base(factory, provNumber, provName)
        {
            try
            {
                // создать хранилища - перечислим сначала их, чтобы
                // при удалении Dispose освобождался в обратном порядке
                regStore = new RegistryStore(this);

                // для смарт-карт
                scardStore = new CSP.SCardStore(this);

                m_fkc_scard_store = new CFkcSmartCardStore(this);
            }
            catch
            {
                // убить созданный объект
                base.Dispose(true); throw;
            }
        }

		/// <summary>
		/// Each store is checked for null because a failed constructor can leave later stores
		/// unset.
		/// </summary>
		private void dispose()
        {
            // освободить хранилища
            IDisposable temp;
            temp = regStore; if (temp != null) temp.Dispose();
            temp = scardStore; if (temp != null) temp.Dispose();
            temp = m_fkc_scard_store; if (temp != null) temp.Dispose();
        }

        #region CSP.Provider Members

        public string Timestamp
        {
            // Reads provider parameter 127 as a string.
            get { return Aladdin.CAPI.CSP.Handle.GetParamS(Handle, 127, 0); }
        }

        public override String[] Keys
        {
            get { return new String[] { "1.2.643.2.2.19" }; }
        }

        public override ProviderStore[] GetStores(IScope scope)
        {
            if (scope is Scope)
            {
                // A Scope searches both registry and smart-card stores; any other scope sees only
                // the card store.
                return new ProviderStore[] { regStore, scardStore }; // any store
            }
            return new ProviderStore[] { scardStore }; // token store
        }

        public override ProviderStore GetStore(String name)
        {
            // Container names starting with the HKCU or HKLM prefix go to the registry store
            // whatever the provider name.
            if (name != null && (name.StartsWith(@"\\.\HKCU\") || name.StartsWith(@"\\.\HKLM\"))) return regStore;
            // The match is on the provider name, not on the container name.
            if (Name.Equals("GOST R 34.10-2001 eToken CSP"))
                return m_fkc_scard_store;

            return scardStore;
        }

        public override Aladdin.CAPI.CSP.KeyHandle ImportKeyPair(Aladdin.CAPI.CSP.Container container, 
            uint keyType, uint keyFlags, SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo)
        {
            // импорт ключевой пары провайдером не поддерживается
            throw new NotSupportedException();
        }

        public override IPrivateKey GetPrivateKey(IKeyFactory keyFactory,
            Aladdin.CAPI.CSP.Container container, Aladdin.CAPI.CSP.KeyHandle hKeyPair, UInt32 keyType)
        {
            // для ключей ГОСТ Р 34.10-2001
            if (keyFactory.Oid == "1.2.643.2.2.19")
            {
                if (container != null)
                    // личный ключ контейнера
                    return new GOSTR3410.PrivateKey(container, keyFactory, hKeyPair, keyType);

                return new GOSTR3410.PrivateKey(this, keyFactory, hKeyPair, keyType);
            }
            return base.GetPrivateKey(keyFactory, container, hKeyPair, keyType);
        }

        /// <summary>
        /// True only when the key file version matches one of the pairs listed for the current
        /// provider name; any other provider name gives false.
        /// </summary>
        public bool IsCompatibleKey(Aladdin.CAPI.CSP.KeyHandle hKey)
        {
            // проверить версию файла ключей
            byte[] version = Aladdin.CAPI.CSP.Handle.GetParam(hKey, 7, 0);

            // The low two bytes of parameter 7 are read as a little-endian 16-bit version, e.g.
            // bytes 0x24 0xAA give 0xAA24.
            uint wVersion = ((uint)version[1] << 8 | (uint)version[0]) & 0x0000FFFF;

            // проверить версию контейнера
            if (Handle.Name == "NortaVio GOST R 34.10-2001 Cryptographic Service Provider" && (wVersion == 0xAA24 || wVersion == 0x2E23))
                return true;

            if (Handle.Name == "NortaVio GOST R 34.10-2012 Cryptographic Service Provider" && (wVersion == 0xAA46 || wVersion == 0x2E49))
                return true;

            if (Handle.Name == "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider" && (wVersion == 0xAA42 || wVersion == 0x2E3D))
                return true;

            return false;
        }

        #endregion

        #region IFactory Members
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
        {
            // для всех поддерживаемых алгоритмов
            if (keyFactory.Oid == "1.2.643.2.2.19")
            {
                // создать алгоритм генерации ключей
                return new GOSTR3410.KeyPairGenerator(this, keyFactory);
            }
            // Null signals that this provider cannot generate keys for that algorithm.
            return null;
        }

        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // получить OID алгоритма
            string oid = parameters.Algorithm.Value;

            // для алгоритмов хэширования
            if (type == typeof(IHash))
            {
                // для алгоритма GOST R 34.11-94
                if (oid == "1.2.643.2.2.9")
                {
                    // указать алгоритм хэширования
                    if (parameters.Parameters.Tag == Tag.ObjectIdentifier)
                    {
                        // установить OID как параметр
                        oid = (new ObjectIdentifier(parameters.Parameters)).Value;
                    }
                    else
                    {
                        // использовать OID по умолчанию
                        oid = "1.2.643.2.2.30.1";
                    }
                    // создать алгоритм хэширования
                    return new GOSTR3411.Hash(Handle.Context, oid);
                }
            }
            // для алгоритмов хэширования
            if (type == typeof(IMac))
            {
                // для алгоритма HMAC
                if (oid == "1.2.643.2.2.10")
                {
                    // указать алгоритм хэширования
                    if (parameters.Parameters.Tag == Tag.ObjectIdentifier)
                    {
                        // установить OID как параметр
                        oid = (new ObjectIdentifier(parameters.Parameters)).Value;
                    }
                    else
                    {
                        // использовать OID по умолчанию
                        oid = "1.2.643.2.2.30.1";
                    }
                    // создать алгоритм хэширования
                    return new Aladdin.CAPI.HMAC(new GOSTR3411.Hash(Handle.Context, oid));
                }
                // для алгоритма MAC
                if (oid == "1.2.643.2.2.22")
                {
                    // декодировать тип параметров
                    CipherParameters cp = new CipherParameters(parameters.Parameters);

                    // идентификатор набора параметров
                    string paramSetName = cp.ParamSet.Value;

                    // раскодировать параметры
                    GOST28147ParamSet paramSet = GOST28147ParamSet.Parameters(paramSetName);

                    // проверить использование ключевого смешивания
                    KeyMeshing keyMeshing = KeyMeshing.None;
                    // NortaVio key meshing is used only when the parameter set names it;
                    // otherwise none.
                    if (paramSet.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                        keyMeshing = KeyMeshing.Pro;

                    // создать алгоритм выработки имитовставки
                    return new GOST28147.Imito(Handle.Context, paramSetName, keyMeshing, cp.IV.Value);
                }
            }
            // для алгоритмов шифрования данных
            if (type == typeof(ICipher))
            {
                // для алгоритма ГОСТ 28147-89
                if (oid == "1.2.643.2.2.21")
                {
                    // по умолчанию простая замена
                    CipherMode mode = CipherMode.ECB; KeyMeshing keyMeshing = KeyMeshing.None;

                    // раскодировать тип параметров
                    CipherParameters cp = new CipherParameters(parameters.Parameters);
                    
                    // идентификатор набора параметров
                    string paramSetName = cp.ParamSet.Value;

                    // заменить отображение по умолчанию
                    if (paramSetName != "1.2.643.7.1.2.5.1.1")
                    {
                        // раскодировать параметры
                        GOST28147ParamSet paramSet = GOST28147ParamSet.Parameters(paramSetName);

                        // режим шифрования
                        switch (paramSet.Mode.Value.IntValue)
                        {
                        case 0: mode = CipherMode.CFB; break;
                        case 1: mode = CipherMode.CTR; break;
                        case 2: mode = CipherMode.CBC; break;
                        }
                        // Stream-like modes CNT and CFB use compact padding; CBC uses PKCS5.
                        PaddingMode padding = (mode == CipherMode.CTR || (mode == CipherMode.CFB)) ? PaddingMode.None : PaddingMode.PKCS7;

                        // проверить использование ключевого смешивания
                        if (paramSet.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                            keyMeshing = KeyMeshing.Pro;

                        // создать алгоритм шифрования
                        return new GOST28147.BlockCipher(Handle.Context, paramSetName, keyMeshing, mode, padding, cp.IV.Value);
                    }
                }
            }
            // для алгоритмов защиты ключей
            if (type == typeof(IKeyWrap))
            {
                // для простого алгоритма
                if (oid == "1.2.643.2.2.13.0")
                {
                    // раскодировать параметры алгоритма
                    KeyWrapParameters kp = new KeyWrapParameters(parameters.Parameters);

                    // идентификатор набора параметров
                    string paramSetName = kp.ParamSet.Value;

                    // проверить что нет случайного числа
                    byte[] ukm = kp.Ukm.Value; foreach (byte b in ukm) { if(b != 0) throw new NotSupportedException(); }

                    // создать алгоритм защиты ключей
                    return new GOST28147.KeyWrap(this, paramSetName);
                } 
                // для алгоритма диверсификации
                if (oid == "1.2.643.2.2.13.1")
                {
                    // раскодировать параметры алгоритма
                    KeyWrapParameters kp = new KeyWrapParameters(parameters.Parameters);

                    // идентификатор набора параметров и случайные данные
                    string paramSetName = kp.ParamSet.Value; byte[] ukm = kp.Ukm.Value;

                    // создать алгоритм диверсификации
                    return new GOST28147.KeyDiversifyWrap(this, paramSetName, ukm, 26143);
                } 
            }
            // для алгоритмов цифровой подписи
            if (type == typeof(ISignHash))
            {
                // для указанных алгоритмов цифровой подписи
                if (oid == "1.2.643.2.2.19")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.SignHash(this);
                }
            }
            // для алгоритмов проверки подписи
            if (type == typeof(IVerifyHash))
            {
                // для указанных алгоритмов цифровой подписи
                if (oid == "1.2.643.2.2.19")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.VerifyHash(this);
                }
            }
            // для алгоритмов цифровой подписи
            if (type == typeof(ISignData))
            {
                // для указанных алгоритмов подписи
                if (oid == "1.2.643.2.2.3")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.SignData(this);
                }
            }
            // для алгоритмов проверки подписи
            if (type == typeof(IVerifyData))
            {
                // для указанных алгоритмов цифровой подписи
                if (oid == "1.2.643.2.2.3")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.VerifyData(this);
                }
            }
            // для алгоритмов передачи ключей
            if (type == typeof(IKeyTransmit))
            {
                // для указанных алгоритмов
                if (oid == "1.2.643.2.2.19")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.KeyTransmit(this, "1.2.643.2.2.31.1");
                }
            }
            // для алгоритмов приёма ключей
            if (type == typeof(IKeyRecieve))
            {
                // для указанных алгоритмов
                if (oid == "1.2.643.2.2.19")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.KeyRecieve(this);
                }
            }
            // для алгоритмов согласования ключей
            if (type == typeof(IKeyAgreement))
            {
                // проверить тип алгоритма
                if (oid == "1.2.643.2.2.96")
                {
                    // раскодировать параметры алгоритма
                    AlgorithmIdentifier ai = new AlgorithmIdentifier(parameters.Parameters);

                    // раскодировать параметры алгоритма
                    KeyWrapParameters kp = new KeyWrapParameters(ai.Parameters);

                    // создать алгоритм по умолчанию
                    return new GOSTR3410.KeyAgreement(this, ai.Algorithm.Value, kp.ParamSet.Value);
                }
            }
            // алгоритм не найден
            return null;
        }
        #endregion

        /// <summary>
        /// Only the exportable flag (bit 1) is carried over; key type 1 also marks the key as held
        /// in a container.
        /// </summary>
        protected BitFlags ConvertKeyFlags(uint keyType, uint keyFlags)
        {
            // при экспорте учитывать только открытость, все остальное бесполезно
            if ((keyFlags & 1) != 0)
                return keyType == 1 ?
                    new BitFlags(PrivateAttributes.pkaExportable | PrivateAttributes.pkaExchange) :
                    new BitFlags(PrivateAttributes.pkaExportable);
            return keyType == 1 ? 
                new BitFlags(PrivateAttributes.pkaExchange) : new BitFlags(default(PrivateAttributes));
        }

        /// <summary>
        /// Dispose(true) frees the stores and then the base in a finally block, so the base is
        /// released even if a store throws; Dispose(false) leaves the managed stores alone.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if(A_0)
            {
                try
                {
                    // освободить все ресурсы
                    dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Stores are created in the constructor and released by dispose in declaration order.
        /// </summary>
        protected ProviderStore regStore;
        protected ProviderStore scardStore;
        protected ProviderStore m_fkc_scard_store;
    }


    /// <summary>
    /// Provider for GOST R 34.10-2012 with 256-bit keys, using provider type 80.
    /// </summary>
    public class Provider_12_256 : Provider
    {
        public Provider_12_256(IFactory factory) 
            : base(factory, 80, "NortaVio GOST R 34.10-2012 Cryptographic Service Provider") 
        {
            try
            {
                // The base constructor has already made the ordinary card store; on versions from
                // 1280 it is replaced by the NZK-aware store, and the replaced store is not
                // disposed here.
                if (IsNzkSupported()) scardStore = new SNzkAwareCardStore(this);
            }
            catch
            {
                // убить созданный объект
                base.Dispose(true); throw;
            }
        }

        public Provider_12_256(IFactory factory, string name)
            : base(factory, 80, name)
        {
            try
            {
                if (IsNzkSupported()) scardStore = new SNzkAwareCardStore(this);
            }
            catch
            {
                // убить созданный объект
                base.Dispose(true); throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsNzkSupported()
        {
            // Versions below 1280 have no NZK support.
            return Version < 1280 ? false : true;
        }

        #region CSP.Provider Members

        public override String[] Keys
        {
            get { return new String[] { "1.2.643.7.1.1.1.1" }; }
        }

        /// <summary>
        /// Replaces the base algorithm table; OIDs handled only by the base Provider return null
        /// here.
        /// </summary>
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // получить OID алгоритма
            string oid = parameters.Algorithm.Value;

            // для алгоритмов хэширования
            if (type == typeof(IHash))
            {
                // для алгоритма GOST R 34.11-2012 с длиной 256 бит
                if (oid == "1.2.643.7.1.1.2.2")
                {
                    return new GOSTR3411.Hash_12_256(Handle.Context);
                }
            }
            // для алгоритмов хэширования
            if (type == typeof(IMac))
            {
                // для алгоритма HMAC
                if (oid == "1.2.643.7.1.1.4.1")
                {
                    return new GOSTR3411.Hmac3411_12_256(Handle.Context);
                }
            }
            // для алгоритмов шифрования данных
            if (type == typeof(ICipher))
            {
                // для алгоритма ГОСТ 28147-89
                if (oid == "1.2.643.2.2.21")
                {
                    // по умолчанию используется простая замена
                    CipherMode mode = CipherMode.ECB; KeyMeshing keyMeshing = KeyMeshing.None;

                    // раскодировать тип параметров
                    CipherParameters cp = new CipherParameters(parameters.Parameters);

                    // идентификатор набора параметров
                    string paramSetName = cp.ParamSet.Value;

                    // раскодировать параметры
                    GOST28147ParamSet paramSet = GOST28147ParamSet.Parameters(paramSetName);

                    // режим шифрования
                    switch (paramSet.Mode.Value.IntValue)
                    {
                    case 0: mode = CipherMode.CFB;  break;
                    case 1: mode = CipherMode.CTR;  break;
                    case 2: mode = CipherMode.CBC;  break;
                    }
                    // Unlike the base class, every parameter set is decoded here, including
                    // 1.2.643.7.1.2.5.1.1.
                    PaddingMode padding = (mode == CipherMode.CTR || (mode == CipherMode.CFB)) ? PaddingMode.None : PaddingMode.PKCS7;

                    // проверить использование ключевого смешивания
                    if (paramSet.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                        keyMeshing = KeyMeshing.Pro;

                    // создать алгоритм шифрования
                    return new GOST28147.BlockCipher(Handle.Context, paramSetName, keyMeshing, mode, padding, cp.IV.Value);
                }
            }
            // для алгоритмов защиты ключей
            if (type == typeof(IKeyWrap))
            {
                // для алгоритма диверсификации
                if (oid == "1.2.643.2.2.13.1")
                {
                    // создать алгоритм защиты ключей
                    return new GOSTR3410.KeyWrap_2012(Handle.Context);
                }
            }
            // для алгоритмов цифровой подписи
            if (type == typeof(ISignHash))
            {
                // для указанных алгоритмов цифровой подписи
                if (oid == "1.2.643.7.1.1.1.1")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.SignHash_12_256(this);
                }
            }
            // для алгоритмов проверки подписи
            if (type == typeof(IVerifyHash))
            {
                // для указанных алгоритмов цифровой подписи
                if (oid == "1.2.643.7.1.1.1.1")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.VerifyHash_12_256(this);
                }
            }
            // для алгоритмов цифровой подписи
            if (type == typeof(ISignData))
            {
                // для указанных алгоритмов подписи
                if (oid == "1.2.643.7.1.1.3.2")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.SignData_12_256(this);
                }
            }
            // для алгоритмов проверки подписи
            if (type == typeof(IVerifyData))
            {
                // для указанных алгоритмов цифровой подписи
                if (oid == "1.2.643.7.1.1.3.2")
                {
                    // создать алгоритм по умолчанию
                    return new GOSTR3410.VerifyData_12_256(this);
                }
            }
            // алгоритм не найден
            return null;
        }
        #endregion

        #region Provider Members
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
        {
            // для всех поддерживаемых алгоритмов
            if (keyFactory.Oid == "1.2.643.7.1.1.1.1")
            {
                // создать генератор параметров
                return new GOSTR3410.KeyPairGenerator2012(this, keyFactory);
            }
            return null;
        }

        public override IPrivateKey GetPrivateKey(IKeyFactory keyFactory,
            Aladdin.CAPI.CSP.Container container, Aladdin.CAPI.CSP.KeyHandle hKeyPair, UInt32 keyType)
        {
            // для ключей ГОСТ Р 34.10-2012 с длиной 256 бит
            if (keyFactory.Oid == "1.2.643.7.1.1.1.1")
            {
                // With a container the key is bound to it; otherwise it is bound to the provider.
                if (container != null)
                    // личный ключ контейнера
                    return new GOSTR3410.PrivateKey_12_256(container, keyFactory, hKeyPair, keyType);

                return new GOSTR3410.PrivateKey_12_256(this, keyFactory, hKeyPair, keyType);
            }
            // Keys of other algorithms go to the base Provider, which handles the 2001 OID itself.
            return base.GetPrivateKey(keyFactory, container, hKeyPair, keyType);
        }
        #endregion
    }
}
