/*
 * Maps ASN.1 algorithm identifiers to GOST algorithm objects built on the provider's native
 * handle, and manages the provider's container stores and public-key blob conversion.
 * CreateAlgorithm dispatches on the requested interface type. Hash, MAC, cipher and key wrap go to
 * private factories, and the sign, verify, transmit, receive and agreement objects are built
 * inline. An unrecognized OID or type yields null rather than an exception. Hash, MAC and cipher
 * objects are bound to the native context of this provider's Handle, while key wrap, signing and
 * key exchange objects receive the provider itself. GetPublicKeyInfo and ConvertPublicKeyInfo
 * translate between a SubjectPublicKeyInfo and a native blob laid out as header, encoded
 * parameters, then a 64-byte key value.
 */
using System;

using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;

using Aladdin.ASN1.GOST.NortaVio;

using Aladdin.CAPI.GOST.NortaVio;

using VipNetLocalization = Aladdin.CAPI.GOST.VipNet.CSP.Localization;

namespace Aladdin.CAPI.GOST.VipNet.CSP
{
    /// <summary>
    /// Both store fields are created once in the constructor and are never reassigned in this
    /// class; GetStore and GetStores only choose between them.
    /// </summary>
    public class Provider : Aladdin.CAPI.CSP.Provider
    {
        // хранилища контейнеров
        internal ProviderStore m_CardStore;
        internal LocalStore    m_LocalStore;

        /////////////////////////////////////////////////////////////////////////
        // Конструктор и закрытие
        /////////////////////////////////////////////////////////////////////////
        public Provider(IFactory factory, uint type = 2, string name = null)
            : base(factory, type, name)
        {
            // создать хранилище по умолчанию
            m_CardStore  = new SmartCardStore(this, type != 2);

            // создать системное хранилище
            m_LocalStore = new LocalStore(this);
        }
        /// <summary>
        /// Returns a GOST hash only for its single accepted OID and null for any other. The hash
        /// parameter set comes from the identifier's parameters when they are encoded as an OBJECT
        /// IDENTIFIER; otherwise a fixed default set is used.
        /// </summary>
        private IAlgorithm CreateHashAlgorithm(AlgorithmIdentifier parameters)
        {	
            String szOid = parameters.Algorithm.Value;

            IAlgorithm algorithm = null;

            if (szOid == "1.2.643.2.2.9")
            {
                // Parameters with any other tag fall back to the default set in the else branch.
                if (parameters.Parameters.Tag == Tag.ObjectIdentifier)
                {
                    ObjectIdentifier oidParamsSet = new ObjectIdentifier(parameters.Parameters);
                    szOid = oidParamsSet.Value;
                }else szOid = "1.2.643.2.2.30.1";
                

                Aladdin.CAPI.CSP.ProviderHandle context = this.Handle;

                algorithm = new Crypto.Gost3411.Hash(context.Context,
                    szOid
                );
            }
            return algorithm;
        }
        /// <summary>
        /// Handles two MAC OIDs, an HMAC over the GOST hash and the GOST 28147 imitation insert,
        /// and returns null for anything else.
        /// </summary>
        private IAlgorithm CreateMacAlgorithm(AlgorithmIdentifier parameters)
        {	
            IAlgorithm algorithm = null;

            String szOid = parameters.Algorithm.Value;

                if (szOid == "1.2.643.2.2.10")
                {
                    // Uses the same parameter-set selection as the hash: an OID-tagged parameter
                    // picks the set, and anything else selects the default.
                    if (parameters.Parameters.Tag == Tag.ObjectIdentifier)
                    {
                        ObjectIdentifier oidParamsSet = new ObjectIdentifier(parameters.Parameters);
                        szOid = oidParamsSet.Value;
                    }else szOid = "1.2.643.2.2.30.1";

                Aladdin.CAPI.CSP.ProviderHandle context = this.Handle;

                // The HMAC wraps a new hash object bound to the same native context.
                algorithm = new HMAC(new Crypto.Gost3411.Hash(context.Context, szOid));
            }
            else if (szOid == "1.2.643.2.2.22")
            {
                // For the imitation insert, the parameters carry a cipher parameter set and an IV.
                // The set's key meshing algorithm decides whether Pro meshing is enabled, and the
                // IV is passed through unchanged.
                CipherParameters cipher     = new CipherParameters(parameters.Parameters);

                String szParamSet           = cipher.ParamSet.Value;

                GOST28147ParamSet paramSet  = GOST28147ParamSet.Parameters(szParamSet);

                KeyMeshing meshing          = KeyMeshing.None;

                if (paramSet.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                    meshing = KeyMeshing.Pro;

                Aladdin.CAPI.CSP.ProviderHandle context = this.Handle;

                algorithm = new Crypto.Gost28147.Imito(context.Context,
                    szParamSet, meshing, cipher.IV.Value
                );
            }
            return algorithm;
        }
        /// <summary>
        /// Builds the GOST 28147 block cipher. The mode, padding and meshing are all derived from
        /// the named parameter set, while the IV comes from the identifier's parameters.
        /// </summary>
        private IAlgorithm CreateCipherAlgorithm(AlgorithmIdentifier parameters)
        {	
            IAlgorithm algorithm = null;

            String szOid = parameters.Algorithm.Value;

            if (szOid == "1.2.643.2.2.21")
            {
                CipherMode    mode  = CipherMode.ECB;
                PaddingMode padding = PaddingMode.None;

                KeyMeshing  meshing = KeyMeshing.None;

                CipherParameters cipher    = new CipherParameters(parameters.Parameters);

                String szParamSet          = cipher.ParamSet.Value;

                GOST28147ParamSet paramSet = GOST28147ParamSet.Parameters(szParamSet);

                // The mode comes from the parameter set; any value other than OFB, CFB or CBC
                // leaves the ECB default in place.
                switch((Mode)paramSet.Mode.Value.IntValue)
                {
                case Mode.OFB : mode = CipherMode.OFB; break;
                case Mode.CFB : mode = CipherMode.CFB; break;
                case Mode.CBC : mode = CipherMode.CBC; break;
                }
                // Block modes get PKCS7 padding and feedback modes get none. For example, a set
                // whose mode is CFB gives CipherMode.CFB with PaddingMode.None, so the output
                // length equals the input length.
                switch(mode)
                {
                case CipherMode.ECB: padding  = PaddingMode.PKCS7; break;
                case CipherMode.CBC: padding  = PaddingMode.PKCS7; break;
                case CipherMode.OFB: padding  = PaddingMode.None;  break;
                case CipherMode.CFB: padding  = PaddingMode.None;  break;
                }

                // Pro meshing is enabled only when the set names this exact meshing OID; any other
                // meshing OID keeps None.
                if (paramSet.KeyMeshing.Algorithm.Value == "1.2.643.2.2.14.1")
                    meshing = KeyMeshing.Pro;

                Aladdin.CAPI.CSP.ProviderHandle context = this.Handle;

                algorithm = new Crypto.Gost28147.BlockCipher(context.Context,
                    szParamSet, meshing, mode, padding, cipher.IV.Value
                );
            }
            return algorithm;
        }
        /// <summary>
        /// Two key wrap OIDs are accepted, and both read a parameter set and a UKM from
        /// KeyWrapParameters. They differ only in how the UKM is treated.
        /// </summary>
        private IAlgorithm CreateKeyWrapAlgorithm(AlgorithmIdentifier parameters)
        {	
            IAlgorithm algorithm = null;

            String szOid = parameters.Algorithm.Value;

            // The plain wrap rejects any non-zero UKM byte with ArgumentException naming
            // parameters, and its wrap object is built without the UKM.
            if (szOid == "1.2.643.2.2.13.0")
            {
                // параметры алгоритма
                KeyWrapParameters keyWrap = new KeyWrapParameters(parameters.Parameters);

                // разобрать параметры алгоритма
                String szParamSet         = keyWrap.ParamSet.Value;

                // получить проверочный код
                byte[] ukm                = keyWrap.Ukm.Value;

                // проверить проверочный код
                foreach(Byte b in ukm) { if (b != 0) throw new ArgumentException(
                    VipNetLocalization.Message.E_BAD_UKM, "parameters"
                ); }

                // cоздать алгоритм
                algorithm = new Crypto.Gost28147.KeyWrap(this, szParamSet);
            }
            // The diversifying variant passes the UKM on to its wrap object instead of checking
            // it. The two OIDs differ, so at most one branch assigns.
            if (szOid == "1.2.643.2.2.13.1")
            {
                // параметры алгоритма
                KeyWrapParameters keyWrap = new KeyWrapParameters(parameters.Parameters);

                // разобрать параметры алгоритма
                String szParamSet         = keyWrap.ParamSet.Value;

                // получить проверочный код
                byte[] ukm                = keyWrap.Ukm.Value;

                // cоздать алгоритм
                algorithm = new Crypto.Gost28147.KeyDiversifyWrap(this, szParamSet, ukm);
            }
            return algorithm;
        }
        /// <summary>
        /// Returns null whenever the type or OID is not supported, so callers must check the
        /// result.
        /// </summary>
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {	
            IAlgorithm algorithm = null;

            String szOid = parameters.Algorithm.Value;

            // The requested interface type picks the family. The first four families delegate to
            // the private factories, which read the OID themselves.
            if      (type == typeof(IHash)) 
            {
                algorithm = CreateHashAlgorithm(parameters);
            }
            else if (type == typeof(IMac)) 
            { 
                algorithm = CreateMacAlgorithm(parameters);
            }
            else if (type == typeof(ICipher)) 
            { 
                algorithm = CreateCipherAlgorithm(parameters);
            }
            else if (type == typeof(IKeyWrap))
            { 
                algorithm = CreateKeyWrapAlgorithm(parameters);
            }
            else if (type == typeof(ISignHash))
            {
                // Hash signing and verification match this OID, while data signing and
                // verification below match a different one; a mismatch leaves null.
                if (szOid == "1.2.643.2.2.19")                    
                    algorithm = new Crypto.Gost3410.SignHash(this);
            }
            else if (type == typeof(IVerifyHash))
            {
                if (szOid == "1.2.643.2.2.19")
                    algorithm = new Crypto.Gost3410.VerifyHash(this);
            }
            else if (type == typeof(ISignData)) 
            {
                if (szOid == "1.2.643.2.2.3")
                    algorithm = new Crypto.Gost3410.SignData(this);
            }
            else if (type == typeof(IVerifyData)) 
            { 
                if (szOid == "1.2.643.2.2.3")
                    algorithm = new Crypto.Gost3410.VerifyData(this);
            }
            else if (type == typeof(IKeyTransmit)) 
            { 
                // Key transport is always created with the fixed parameter-set OID given here,
                // whatever the identifier's parameters hold.
                if (szOid == "1.2.643.2.2.19") 
                    algorithm = new Crypto.Gost3410.KeyTransmit(this, "1.2.643.2.2.31.1"); 
            }
            else if (type == typeof(IKeyRecieve)) 
            { 
                if (szOid == "1.2.643.2.2.19") 
                algorithm = new Crypto.Gost3410.KeyReceive(this); 
            }
            else if (type == typeof(IKeyAgreement)) 
            { 
                // The parameters nest a second AlgorithmIdentifier. Its OID names the agreement
                // algorithm handed to KeyAgreement, and its own parameters are decoded as key wrap
                // parameters to supply the parameter set.
                if(szOid == "1.2.643.2.2.96")
                {
                    AlgorithmIdentifier agreement = new AlgorithmIdentifier(parameters.Parameters);

                     // параметры согласования

                     KeyWrapParameters keyWrap = new KeyWrapParameters(agreement.Parameters);

                     algorithm = new Crypto.Gost3410.KeyAgreement(this,
                         agreement.Algorithm.Value, keyWrap.ParamSet.Value
                     );
                } 
            }
            return algorithm;
        }
        /// <summary>
        /// Yields a generator only for the single key OID that Keys also reports, and null for any
        /// other factory.
        /// </summary>
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory) 
        { 
            IKeyPairGenerator  generator = null;

            if (keyFactory.Oid == "1.2.643.2.2.19")
                generator = new Crypto.Gost3410.KeyPairGenerator(this, keyFactory); 

            return generator;
        }
        /////////////////////////////////////////////////////////////////////////
        // Дополнительные методы
        /////////////////////////////////////////////////////////////////////////
        public override ProviderStore GetStore(String name)
        { 
            // Names with either registry-style prefix map to the local store; null and every other
            // name map to the card store.
            if (name != null && (name.StartsWith(@"\\.\HKCU\") || 
                name.StartsWith(@"\\.\HKLM\")))
            {
                return m_LocalStore; // системное хранилище
            }
            return m_CardStore; // хранилище с контейнерами
        }
        public override ProviderStore[] GetStores(IScope scope)
        {
            // The scope is matched by runtime type, so a Scope subclass also gets both stores,
            // listed local first. The scope must be non-null, because GetType is called on it.
            if (typeof(Scope).IsAssignableFrom(scope.GetType()))
            {
                // найти на устройстве
                return new ProviderStore[]{ m_LocalStore, m_CardStore };
            }
            return new ProviderStore[]{ m_CardStore };
        }
        public override Aladdin.CAPI.CSP.KeyHandle ImportKeyPair(
            Aladdin.CAPI.CSP.Container container, uint keyType, uint keyFlags, 
            SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo
        )
        {
            // Key pair import is rejected for every input.
            throw new NotImplementedException(VipNetLocalization.Message.E_OPERATION_IS_NOT_SUPPORTED);
        }
        /// <summary>
        /// A new one-element array is returned on each call, listing the only key OID this provider
        /// generates keys for.
        /// </summary>
        public override String[] Keys
        {
            get { return new String[] { "1.2.643.2.2.19" }; }
        }
        public override SubjectPublicKeyInfo GetPublicKeyInfo(String oid, Aladdin.CAPI.CSP.KeyHandle hPublicKey)
        {
            // Export is called twice: first with no buffer to learn the size, then into an
            // unmanaged buffer of that size. The size returned by the second call drives the
            // parse, and finally frees the buffer even when decoding throws.
            IntPtr pBlob = IntPtr.Zero; try
            {
                // вычислить размер ключа
                int nSize = (int)hPublicKey.Export(Aladdin.CAPI.CSP.KeyHandle.Zero, 
                    6, 0, IntPtr.Zero, 0
                );
                // выделить память для ключа
                pBlob = Marshal.AllocHGlobal(nSize);

                // cформировать ключ
                nSize = (int)hPublicKey.Export(Aladdin.CAPI.CSP.KeyHandle.Zero, 
                    6, 0, pBlob, (uint)nSize
                );
                // получить параметры ключа
                byte[] key    = new byte[nSize - Marshal.SizeOf(
                        typeof(Constants.CRYPT_PUBKEY_INFO_HEADER))]; 
                
                // The bytes after the native header are split into encoded algorithm parameters
                // followed by a 64-byte key value.
                Marshal.Copy(new IntPtr(pBlob.ToInt64()+
                    Marshal.SizeOf(typeof(Constants.CRYPT_PUBKEY_INFO_HEADER))), key, 0, key.Length
                );

                // Only the leading key.Length - 64 bytes are parsed as parameters. For example, an
                // 84-byte remainder gives 20 bytes of parameters, and the key value starts at
                // offset 20.
                IEncodable algorithmParameters  = Encodable.Decode(key, 0, key.Length - 512 / 8);

                AlgorithmIdentifier algorithm   = new AlgorithmIdentifier(oid, algorithmParameters);

                int length     = 512 / 8;
                byte[] _value  = new byte[length];
                // The value is copied from just past the parameter encoding, so the blob must end
                // with exactly 64 key bytes.
                System.Array.Copy(key, algorithmParameters.Encoded.Length, _value, 0, length); 

                // The raw value is wrapped as an OCTET STRING and the whole encoding becomes the
                // bit string. A 64-byte value therefore yields a 66-byte subject key: one tag
                // byte, one length byte, then the value.
                byte[] encoded = new OctetString(_value).Encoded;

                BitString bits = new BitString(encoded, encoded.Length * 8); 

                return new SubjectPublicKeyInfo(algorithm, bits);
            }
            finally 
            { 
                // освободить память
                if (pBlob != IntPtr.Zero) Marshal.FreeHGlobal(pBlob);  
            }
          }
          /// <summary>
          /// The inverse of GetPublicKeyInfo. It builds a native blob of header, encoded algorithm
          /// parameters and the 64-byte key value, using the caller's algorithm ID.
          /// </summary>
          public override byte[] ConvertPublicKeyInfo(uint algID, SubjectPublicKeyInfo info)
          {
            // получить параметры алгоритма
            byte[] abParams    = info.Algorithm.Parameters.Encoded; 

            // получить ключевой элемент
            byte[] key         = info.SubjectPublicKey.Value;

            // A subject key shorter than 66 bytes, the OCTET STRING encoding of a 64-byte value,
            // is zero-padded at its end before decoding.
            if(key.Length < 66)
            {
                byte[] _key = new byte[66];
                System.Array.Clear(_key, 0, _key.Length);
                System.Array.Copy(key, _key, key.Length);
                key         = _key;
            }
            // The value inside the OCTET STRING is what fills the last 64 bytes of the blob; at
            // least 64 bytes are expected, because the copy below always takes 64.
            byte[] abData      = new OctetString(Encodable.Decode(key)).Value;

            // сформировать формат данных
            Constants.CRYPT_PUBKEY_INFO_HEADER header = new Constants.CRYPT_PUBKEY_INFO_HEADER();
            // The blob type, version, magic and 512-bit length are fixed; only aiKeyAlg comes from
            // the caller.
            header.BlobHeader.bType         = 6;
            header.BlobHeader.bVersion      = 16;
            header.BlobHeader.reserved      = 0;
            header.BlobHeader.aiKeyAlg      = algID;
            header.KeyParam.Magic           = 0x3147414D;
            header.KeyParam.BitLen          = 512;

            // определить размер данных
            uint dwBlobLen = (uint)(Marshal.SizeOf(header) + 
                    abParams.Length + 512 / 8
            );

            // создать буфер заголовка
            byte[] abBlob = new byte[dwBlobLen];
            // The header struct is marshalled into unmanaged memory only to obtain its bytes, and
            // that memory is freed before the parameters are copied.
            IntPtr pHeader     = Marshal.AllocHGlobal(Marshal.SizeOf(
                typeof(Constants.CRYPT_PUBKEY_INFO_HEADER)
            )); try
            {
                    // скопировать заголовок
                    Marshal.StructureToPtr(header, pHeader, false); 
                    Marshal.Copy(pHeader, abBlob, 0, Marshal.SizeOf(header));
            } 
            finally { Marshal.FreeHGlobal(pHeader); }
            // скопировать параметры
            System.Array.Copy(abParams, 0, abBlob, Marshal.SizeOf(header), abParams.Length);

            // скопировать данные
            System.Array.Copy(abData, 0, abBlob, abBlob.Length - 512/8, 512/8);

            // вернуть данные
            return abBlob;
          }
          /// <summary>
          /// Reads key parameter 7 and checks it against a value pair that depends on the native
          /// provider's name.
          /// </summary>
          public bool IsCompatibleKey(Aladdin.CAPI.CSP.KeyHandle hKey)
          {
            byte[] abParam = Aladdin.CAPI.CSP.Handle.GetParam(hKey, 7, 0);
            // The first two bytes are read little-endian into a 16-bit value. For example, bytes
            // 0x24, 0xAA give 0xAA24 = 43556, so the parameter must hold at least two bytes.
            uint hash      = (((uint)abParam[1]) << 8 | abParam[0]) & 0xFFFF;

                // режим совместимости
                Aladdin.CAPI.CSP.ProviderHandle hProvider = this.Handle;
                // Each of the three recognized provider names accepts exactly two values, and the
                // names are compared by exact, case-sensitive string equality.
                if(hProvider.Name == "Infotecs Cryptographic Service Provider")
                {
                    // проверить режим
                    if(hash != 43556 && hash != 11811) return false;

                    // ключ совместим
                    return true;
                }
                // режим совместимости
                if(hProvider.Name == "Infotecs GOST 2012/512 Cryptographic Service Provider")
                {
                    // проверить режим
                    if (hash != 43590 && hash != 11849) return false;

                    // ключ совместим
                    return true;
                }
                // режим совместимости
                if(hProvider.Name == "Infotecs GOST 2012/1024 Cryptographic Service Provider")
                {
                    // проверить режим
                    if (hash != 43586 && hash != 11837) return false;

                    // ключ совместим
                    return true;
                }
                // Any provider name other than the three above is treated as incompatible.
                return false;
          }
    }
}
