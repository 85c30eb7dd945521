/*
 * Wraps the Windows CNG libraries bcrypt.dll and ncrypt.dll in small handle structs for algorithm
 * providers, hashes, keys and key storage providers. Every native status goes through
 * Handle.Check, which turns any nonzero code into an exception, so the wrappers return only on
 * success. Variable-length outputs use a two-pass pattern in Handle.Call and Handle.GetParam: a
 * first call with a null buffer asks for the size, a second fills a buffer of that size, and the
 * array is trimmed if fewer bytes come back. Each struct implements IHandle by forwarding to the
 * BCrypt or NCrypt property functions, so the shared GetParam and SetParam helpers and
 * HandleAction callbacks work on any of them. Keys created or imported through NProviderHandle
 * stay unfinalized until their export policy and caller-supplied properties are set.
 */
using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.CNG
{
    ///////////////////////////////////////////////////////////////////////////
    // Дескриптор объекта CNG и действие над ним
    ///////////////////////////////////////////////////////////////////////////
    public interface IHandle
    {
        // получить параметр (при нулевом буфере - требуемый размер)
        uint GetParam(string param, IntPtr ptr, uint cb, uint flags);
        // установить параметр
        void SetParam(string param, IntPtr ptr, uint cb, uint flags);
    }
    /// <summary>
    /// Callback run on a new NCrypt key before it is finalized, so it can set key properties
    /// through IHandle.
    /// </summary>
    public delegate void HandleAction(IHandle handle);

    ///////////////////////////////////////////////////////////////////////////
    // Флаги NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public static class NCRYPT
    {
        /// <summary>
        /// NCrypt flag bits; key creation and import strip SILENT from the main call and pass it
        /// only to finalization.
        /// </summary>
        public const uint SILENT          = 0x00000040;
        public const uint MACHINE_KEY     = 0x00000020;
        public const uint OVERWRITE_KEY   = 0x00000080;
        /// <summary>
        /// Keeps an imported key open for property changes; NProviderHandle.ImportKeyPair always
        /// adds it and then finalizes the key itself.
        /// </summary>
        public const uint DO_NOT_FINALIZE = 0x00000400;
    }

    ///////////////////////////////////////////////////////////////////////////
    // Константы BCrypt/NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public static class NS
    {
        /// <summary>
        /// Algorithm and implementation names for BProviderHandle, which hands them to
        /// BCryptOpenAlgorithmProvider.
        /// </summary>
        public const string MS_PRIMITIVE_PROVIDER = "Microsoft Primitive Provider";
        public const string BCRYPT_RNG_ALGORITHM  = "RNG";
        public const string BCRYPT_RSA_ALGORITHM  = "RSA";
        public const string BCRYPT_DSA_ALGORITHM  = "DSA";
        public const string BCRYPT_DH_ALGORITHM   = "DH";

        /// <summary>
        /// Property names for GetParam and SetParam. ObjectLength and HashDigestLength are read by
        /// BProviderHandle.CreateHash, BProviderHandle.GenerateKey and BHashHandle.FinishHash to
        /// size their buffers.
        /// </summary>
        public const string BCRYPT_OBJECT_LENGTH         = "ObjectLength";
        public const string BCRYPT_HASH_LENGTH           = "HashDigestLength";
        public const string BCRYPT_CHAINING_MODE         = "ChainingMode";
        public const string BCRYPT_CHAIN_MODE_ECB        = "ChainingModeECB";
        public const string BCRYPT_CHAIN_MODE_CBC        = "ChainingModeCBC";
        public const string BCRYPT_CHAIN_MODE_CFB        = "ChainingModeCFB";
        public const string BCRYPT_MESSAGE_BLOCK_LENGTH  = "MessageBlockLength";
        public const string BCRYPT_EFFECTIVE_KEY_LENGTH  = "EffectiveKeyLength";
        public const string BCRYPT_DH_PARAMETERS         = "DHParameters";
        public const string BCRYPT_DSA_PARAMETERS        = "DSAParameters";

        /// <summary>
        /// Blob type names for ImportKeyPair and Export on BCrypt and NCrypt keys.
        /// </summary>
        public const string BCRYPT_RSAPUBLIC_BLOB      = "RSAPUBLICBLOB";
        public const string BCRYPT_RSAFULLPRIVATE_BLOB = "RSAFULLPRIVATEBLOB";
        public const string BCRYPT_DSA_PUBLIC_BLOB     = "DSAPUBLICBLOB";
        public const string BCRYPT_DSA_PRIVATE_BLOB    = "DSAPRIVATEBLOB";
        public const string BCRYPT_DH_PUBLIC_BLOB      = "DHPUBLICBLOB";
        public const string BCRYPT_DH_PRIVATE_BLOB     = "DHPRIVATEBLOB";

        /// <summary>
        /// Flag bits for the encrypt, decrypt, sign and verify calls; the PKCS1, OAEP and PSS bits
        /// decide how the padding pointer passed with them is read.
        /// </summary>
        public const uint BCRYPT_BLOCK_PADDING = 0x00000001;
        public const uint BCRYPT_PAD_PKCS1     = 0x00000002;
        public const uint BCRYPT_PAD_OAEP      = 0x00000004;
        public const uint BCRYPT_PAD_PSS       = 0x00000008;

        /// <summary>
        /// Operation class bits for NProviderHandle.EnumerateAlgorithms; ORing them lists several
        /// classes at once.
        /// </summary>
        public const uint NCRYPT_ASYMMETRIC_ENCRYPTION_OPERATION = 0x00000004;
        public const uint NCRYPT_SECRET_AGREEMENT_OPERATION      = 0x00000008;
        public const uint NCRYPT_SIGNATURE_OPERATION             = 0x00000010;

        /// <summary>
        /// Aliases of the NCRYPT flags, so both spellings carry identical values.
        /// </summary>
        public const uint NCRYPT_SILENT_FLAG      = NCRYPT.SILENT;
        public const uint NCRYPT_MACHINE_KEY_FLAG = NCRYPT.MACHINE_KEY;

        public const string NCRYPT_NAME_PROPERTY          = "Name";
        public const string NCRYPT_ALGORITHM_PROPERTY     = "Algorithm Name";
        public const string NCRYPT_LENGTH_PROPERTY        = "Length";
        public const string NCRYPT_EXPORT_POLICY_PROPERTY = "Export Policy";
        /// <summary>
        /// CreateKey and ImportKeyPair set both bits together, 0x1 | 0x2 = 0x3, whenever exportable
        /// is nonzero.
        /// </summary>
        public const uint NCRYPT_ALLOW_EXPORT_FLAG           = 0x00000001;
        public const uint NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG = 0x00000002;

        /// <summary>
        /// Legacy key specs, passed as keyType to NCryptCreatePersistedKey and NCryptOpenKey.
        /// </summary>
        public const uint AT_KEYEXCHANGE = 1;
        public const uint AT_SIGNATURE   = 2;
    }

    ///////////////////////////////////////////////////////////////////////////
    // Вызовы bcrypt.dll и ncrypt.dll
    ///////////////////////////////////////////////////////////////////////////
    public partial class Handle
    {
        /// <summary>
        /// Property getters and setters shared by all handle structs; BCrypt handles are passed as
        /// IntPtr and NCrypt handles as UIntPtr.
        /// </summary>
        [DllImport("bcrypt.dll", CharSet = CharSet.Unicode)]
        internal static extern int BCryptGetProperty(IntPtr hObject, string pszProperty, 
            IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("bcrypt.dll", CharSet = CharSet.Unicode)]
        internal static extern int BCryptSetProperty(IntPtr hObject, string pszProperty, 
            IntPtr pbInput, uint cbInput, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        internal static extern int NCryptGetProperty(UIntPtr hObject, string pszProperty, 
            IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        internal static extern int NCryptSetProperty(UIntPtr hObject, string pszProperty, 
            IntPtr pbInput, uint cbInput, uint dwFlags);

        // проверить код завершения (NTSTATUS или SECURITY_STATUS)
        internal static void Check(int status)
        {
            // Every native call in this file passes through here, so zero is the only success path
            // and no partial output is returned after a failure.
            if (status != 0) throw new CryptographicException(status);
        }
        // проверить признак неверной подписи
        internal static bool InvalidSignature(System.Security.Cryptography.CryptographicException e)
        {
            // STATUS_INVALID_SIGNATURE (BCrypt) или NTE_BAD_SIGNATURE (NCrypt)
            return e.HResult == unchecked((int)0xC000A000) || e.HResult == unchecked((int)0x80090006);
        }
        // получить параметр
        public static byte[] GetParam(IHandle handle, string param, uint flags)
        {
            // определить требуемый размер
            uint cb = handle.GetParam(param, IntPtr.Zero, 0, flags); byte[] data = new byte[cb];
            // получить значение параметра
            unsafe { fixed (byte* ptr = data) cb = handle.GetParam(param, (IntPtr)ptr, cb, flags); }
            // вернуть значение параметра
            if (cb < data.Length) Array.Resize(ref data, (int)cb); return data;
        }
        // получить числовой параметр
        public static uint GetParamL(IHandle handle, string param, uint flags)
        {
            // Reads exactly 4 bytes into a local and ignores the returned byte count, so the
            // property must be a 32-bit value; a failure still throws inside the handle's
            // GetParam.
            uint value = 0; unsafe { handle.GetParam(param, (IntPtr)(&value), 4, flags); } return value;
        }
        // установить параметр
        public static void SetParam(IHandle handle, string param, byte[] value, uint flags)
        {
            // The array is pinned only for the native call, and its full length is passed as the
            // property size.
            unsafe { fixed (byte* ptr = value) handle.SetParam(param, (IntPtr)ptr, (uint)value.Length, flags); }
        }
        // установить числовой параметр
        public static void SetParam(IHandle handle, string param, uint value, uint flags)
        {
            // Passes the address of the by-value parameter, which stays on the stack for the whole
            // call, so no pinning is needed.
            unsafe { handle.SetParam(param, (IntPtr)(&value), 4, flags); }
        }
        // выполнить вызов с выходным буфером переменного размера
        internal delegate int SizedCall(IntPtr pbOutput, uint cbOutput, out uint pcbResult);
        /// <summary>
        /// The delegate runs twice with identical arguments except the buffer, so it must have no
        /// side effects beyond writing the output.
        /// </summary>
        internal static byte[] Call(SizedCall call)
        {
            // First pass: a null buffer of size 0 makes the native function report the needed
            // length in cb.
            uint cb; Check(call(IntPtr.Zero, 0, out cb)); byte[] data = new byte[cb];
            // Second pass: cb is overwritten with the number of bytes actually written.
            unsafe { fixed (byte* ptr = data) Check(call((IntPtr)ptr, cb, out cb)); }
            // The first length can be an upper bound; for example, 512 reported and 256 written
            // leaves a 256-byte array.
            if (cb < data.Length) Array.Resize(ref data, (int)cb); return data;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Алгоритм BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public partial struct BProviderHandle
    {
        [DllImport("bcrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int BCryptOpenAlgorithmProvider(out IntPtr phAlgorithm, 
            string pszAlgId, string pszImplementation, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptGenRandom(IntPtr hAlgorithm, IntPtr pbBuffer, uint cbBuffer, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptCreateHash(IntPtr hAlgorithm, out IntPtr phHash, 
            IntPtr pbHashObject, uint cbHashObject, byte[] pbSecret, uint cbSecret, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptGenerateSymmetricKey(IntPtr hAlgorithm, out IntPtr phKey, 
            IntPtr pbKeyObject, uint cbKeyObject, byte[] pbSecret, uint cbSecret, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptGenerateKeyPair(IntPtr hAlgorithm, out IntPtr phKey, uint dwLength, uint dwFlags);
        [DllImport("bcrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int BCryptImportKeyPair(IntPtr hAlgorithm, IntPtr hImportKey, 
            string pszBlobType, out IntPtr phKey, byte[] pbInput, uint cbInput, uint dwFlags);

        // открыть алгоритм
        public BProviderHandle(string provider, string alg) : this(provider, alg, 0) {}
        /// <summary>
        /// Opens the provider and stores its handle. The native function takes the algorithm id
        /// first and the implementation name second, the reverse of this constructor's parameter
        /// order.
        /// </summary>
        public BProviderHandle(string provider, string alg, uint flags)
        {
            IntPtr handle; Handle.Check(BCryptOpenAlgorithmProvider(out handle, alg, provider, flags)); 
            hObject = handle; 
        }
        // сгенерировать случайные данные
        public void Generate(byte[] buffer, uint bufferOff, uint bufferLen, uint flags)
        {
            // A zero length returns before buffer[bufferOff] is indexed, which would throw for an
            // empty buffer or for an offset at the array's end.
            if (bufferLen == 0) return; 
            unsafe { fixed (byte* ptr = &buffer[bufferOff]) 
                Handle.Check(BCryptGenRandom(hObject, (IntPtr)ptr, bufferLen, flags)); }
        }
        // создать хэширование (с ключом для HMAC)
        public BHashHandle CreateHash(byte[] key, uint flags)
        {
            // выделить память для объекта
            uint cb = Handle.GetParamL(this, NS.BCRYPT_OBJECT_LENGTH, 0); IntPtr ptrObj = Marshal.AllocHGlobal((int)cb);
            // создать хэширование
            IntPtr hHash; int status = BCryptCreateHash(hObject, out hHash, ptrObj, cb, 
                key, (key != null) ? (uint)key.Length : 0, flags);
            // при ошибке освободить память
            if (status != 0) { Marshal.FreeHGlobal(ptrObj); Handle.Check(status); }
            // On success, the unmanaged object memory belongs to the returned BHashHandle and must
            // outlive every use of hHash. On failure it was already freed above, before Check
            // threw.
            return new BHashHandle(hHash, ptrObj);
        }
        // создать симметричный ключ
        public BKeyHandle GenerateKey(byte[] key, uint flags)
        {
            // Same object-memory pattern as CreateHash, but key is dereferenced for its length, so
            // it must not be null here.
            uint cb = Handle.GetParamL(this, NS.BCRYPT_OBJECT_LENGTH, 0); IntPtr ptrObj = Marshal.AllocHGlobal((int)cb);
            IntPtr hKey; int status = BCryptGenerateSymmetricKey(hObject, out hKey, ptrObj, cb, key, (uint)key.Length, flags);
            if (status != 0) { Marshal.FreeHGlobal(ptrObj); Handle.Check(status); }
            // Ownership of ptrObj passes to the key handle, as with hashes.
            return new BKeyHandle(hKey, ptrObj, 1);
        }
        // создать ключевую пару (до завершения)
        public BKeyHandle GenerateKeyPair(uint bits, uint flags)
        {
            // BCrypt allocates asymmetric key memory itself, so no object buffer is passed. The
            // returned pair still needs BKeyHandle.FinalizeKeyPair, which leaves room to set
            // properties in between.
            IntPtr hKey; Handle.Check(BCryptGenerateKeyPair(hObject, out hKey, bits, flags));
            return new BKeyHandle(hKey, IntPtr.Zero, 1);
        }
        // импортировать ключ из блоба
        public BKeyHandle ImportKeyPair(string typeBlob, byte[] blob, uint flags)
        {
            // No import key is given, so the blob is read as unencrypted key material of type
            // typeBlob.
            IntPtr hKey; Handle.Check(BCryptImportKeyPair(hObject, IntPtr.Zero, typeBlob, out hKey, blob, (uint)blob.Length, flags));
            return new BKeyHandle(hKey, IntPtr.Zero, 1);
        }
        // параметры алгоритма
        public uint GetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            // With a null ptr and cb 0, this returns the required size, which Handle.GetParam
            // depends on; otherwise it returns the bytes written.
            uint cbResult; Handle.Check(Handle.BCryptGetProperty(hObject, param, ptr, cb, out cbResult, flags)); return cbResult;
        }
        public void SetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            Handle.Check(Handle.BCryptSetProperty(hObject, param, ptr, cb, flags));
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Хэширование BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public partial struct BHashHandle
    {
        [DllImport("bcrypt.dll")]
        private static extern int BCryptHashData(IntPtr hHash, IntPtr pbInput, uint cbInput, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptFinishHash(IntPtr hHash, byte[] pbOutput, uint cbOutput, uint dwFlags);

        // захэшировать данные
        public void HashData(byte[] data, int dataOff, int dataLen, uint flags)
        {
            // Zero length returns early, for the same indexing reason as BProviderHandle.Generate.
            if (dataLen == 0) return; 
            unsafe { fixed (byte* ptr = &data[dataOff]) 
                Handle.Check(BCryptHashData(hObject, (IntPtr)ptr, (uint)dataLen, flags)); }
        }
        // получить хэш-значение
        public byte[] FinishHash(uint flags)
        {
            // The output size comes from the hash's digest length, for example 32 bytes for
            // SHA-256, so the buffer always matches what BCryptFinishHash writes.
            byte[] hash = new byte[Handle.GetParamL(this, NS.BCRYPT_HASH_LENGTH, 0)];
            Handle.Check(BCryptFinishHash(hObject, hash, (uint)hash.Length, flags)); return hash;
        }
        public uint GetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            uint cbResult; Handle.Check(Handle.BCryptGetProperty(hObject, param, ptr, cb, out cbResult, flags)); return cbResult;
        }
        public void SetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            Handle.Check(Handle.BCryptSetProperty(hObject, param, ptr, cb, flags));
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Ключ BCrypt
    ///////////////////////////////////////////////////////////////////////////
    public partial struct BKeyHandle
    {
        [DllImport("bcrypt.dll")]
        private static extern int BCryptEncrypt(IntPtr hKey, IntPtr pbInput, uint cbInput, IntPtr pPaddingInfo, 
            byte[] pbIV, uint cbIV, IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptDecrypt(IntPtr hKey, IntPtr pbInput, uint cbInput, IntPtr pPaddingInfo, 
            byte[] pbIV, uint cbIV, IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptSignHash(IntPtr hKey, IntPtr pPaddingInfo, byte[] pbInput, uint cbInput, 
            IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptVerifySignature(IntPtr hKey, IntPtr pPaddingInfo, byte[] pbHash, uint cbHash, 
            byte[] pbSignature, uint cbSignature, uint dwFlags);
        [DllImport("bcrypt.dll")]
        private static extern int BCryptFinalizeKeyPair(IntPtr hKey, uint dwFlags);
        [DllImport("bcrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int BCryptExportKey(IntPtr hKey, IntPtr hExportKey, string pszBlobType, 
            IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);

        // зашифровать данные (синхропосылка изменяется на месте)
        public uint Encrypt(byte[] iv, byte[] data, uint dataOff, uint dataLen, uint flags, byte[] buf, uint bufOff)
        {
            // Whole arrays are pinned and the offsets added to the pointers, so a zero dataLen or
            // an offset at the array's end needs no element access.
            uint cb; unsafe { fixed (byte* pIn = data) fixed (byte* pOut = buf)
            {
                // Output capacity is everything from bufOff to the end of buf; a null iv is passed
                // with length 0.
                Handle.Check(BCryptEncrypt(hObject, (IntPtr)(pIn + dataOff), dataLen, IntPtr.Zero, 
                    iv, (iv != null) ? (uint)iv.Length : 0, (IntPtr)(pOut + bufOff), (uint)buf.Length - bufOff, out cb, flags));
            }} 
            // Returns the number of bytes written, which can differ from dataLen when block
            // padding is requested.
            return cb;
        }
        // расшифровать данные (синхропосылка изменяется на месте)
        public uint Decrypt(byte[] iv, byte[] data, uint dataOff, uint dataLen, uint flags, byte[] buf, uint bufOff)
        {
            uint cb; unsafe { fixed (byte* pIn = data) fixed (byte* pOut = buf)
            {
                Handle.Check(BCryptDecrypt(hObject, (IntPtr)(pIn + dataOff), dataLen, IntPtr.Zero, 
                    iv, (iv != null) ? (uint)iv.Length : 0, (IntPtr)(pOut + bufOff), (uint)buf.Length - bufOff, out cb, flags));
            }} 
            return cb;
        }
        // асимметричное зашифрование
        public byte[] Encrypt(IntPtr padding, byte[] data, uint flags)
        {
            // hObject is copied to a local because an anonymous method inside a struct cannot
            // capture this. Handle.Call runs the delegate twice, and data is pinned afresh on each
            // run.
            IntPtr hKey = hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                unsafe { fixed (byte* pIn = data) return BCryptEncrypt(hKey, (IntPtr)pIn, (uint)data.Length, 
                    padding, null, 0, pb, cb, out cbResult, flags); }
            });
        }
        // асимметричное расшифрование
        public byte[] Decrypt(IntPtr padding, byte[] data, uint flags)
        {
            IntPtr hKey = hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                unsafe { fixed (byte* pIn = data) return BCryptDecrypt(hKey, (IntPtr)pIn, (uint)data.Length, 
                    padding, null, 0, pb, cb, out cbResult, flags); }
            });
        }
        // подписать хэш-значение
        public byte[] SignHash(IntPtr padding, byte[] hash, uint flags)
        {
            // The padding pointer must describe the scheme selected in flags; the hash array is
            // marshaled directly by the runtime.
            IntPtr hKey = hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                return BCryptSignHash(hKey, padding, hash, (uint)hash.Length, pb, cb, out cbResult, flags); 
            });
        }
        // проверить подпись хэш-значения
        public void VerifySignature(IntPtr padding, byte[] hash, byte[] signature, uint flags)
        {
            // A bad signature surfaces as an exception from Check rather than as a return value;
            // Handle.InvalidSignature can tell that status apart from other failures.
            Handle.Check(BCryptVerifySignature(hObject, padding, 
                hash, (uint)hash.Length, signature, (uint)signature.Length, flags));
        }
        // завершить создание ключевой пары
        public void FinalizeKeyPair(uint flags) { Handle.Check(BCryptFinalizeKeyPair(hObject, flags)); }

        // экспортировать ключ
        public byte[] Export(string typeBlob, uint flags)
        {
            // A null export key means the blob is written unencrypted; sizing and copying follow
            // Handle.Call.
            IntPtr hKey = hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                return BCryptExportKey(hKey, IntPtr.Zero, typeBlob, pb, cb, out cbResult, flags); 
            });
        }
        public uint GetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            uint cbResult; Handle.Check(Handle.BCryptGetProperty(hObject, param, ptr, cb, out cbResult, flags)); return cbResult;
        }
        public void SetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            Handle.Check(Handle.BCryptSetProperty(hObject, param, ptr, cb, flags));
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Ключ NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public partial struct NKeyHandle
    {
        [DllImport("ncrypt.dll")]
        private static extern int NCryptEncrypt(UIntPtr hKey, byte[] pbInput, uint cbInput, IntPtr pPaddingInfo, 
            IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptDecrypt(UIntPtr hKey, byte[] pbInput, uint cbInput, IntPtr pPaddingInfo, 
            IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptSignHash(UIntPtr hKey, IntPtr pPaddingInfo, byte[] pbHashValue, uint cbHashValue, 
            IntPtr pbSignature, uint cbSignature, out uint pcbResult, uint dwFlags);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptVerifySignature(UIntPtr hKey, IntPtr pPaddingInfo, byte[] pbHashValue, 
            uint cbHashValue, byte[] pbSignature, uint cbSignature, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int NCryptExportKey(UIntPtr hKey, UIntPtr hExportKey, string pszBlobType, 
            IntPtr pParameterList, IntPtr pbOutput, uint cbOutput, out uint pcbResult, uint dwFlags);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptFinalizeKey(UIntPtr hKey, uint dwFlags);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptDeleteKey(UIntPtr hKey, uint dwFlags);

        public byte[] Encrypt(IntPtr padding, byte[] data, uint flags)
        {
            // NCrypt handles are stored as a 64-bit number and converted to UIntPtr for each call;
            // the local copy is needed for the anonymous method, as in BKeyHandle.
            UIntPtr hKey = (UIntPtr)hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                return NCryptEncrypt(hKey, data, (uint)data.Length, padding, pb, cb, out cbResult, flags); 
            });
        }
        public byte[] Decrypt(IntPtr padding, byte[] data, uint flags)
        {
            UIntPtr hKey = (UIntPtr)hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                return NCryptDecrypt(hKey, data, (uint)data.Length, padding, pb, cb, out cbResult, flags); 
            });
        }
        public byte[] SignHash(IntPtr padding, byte[] hash, uint flags)
        {
            UIntPtr hKey = (UIntPtr)hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                return NCryptSignHash(hKey, padding, hash, (uint)hash.Length, pb, cb, out cbResult, flags); 
            });
        }
        public void VerifySignature(IntPtr padding, byte[] hash, byte[] signature, uint flags)
        {
            // As with BCrypt, a failed verification throws from Check; Handle.InvalidSignature
            // recognizes the NCrypt bad-signature status.
            Handle.Check(NCryptVerifySignature((UIntPtr)hObject, padding, 
                hash, (uint)hash.Length, signature, (uint)signature.Length, flags));
        }
        // экспортировать ключ
        public byte[] Export(string typeBlob, uint flags)
        {
            // No export key and no parameter list are passed, so the key's export policy decides
            // whether the plain blob is returned.
            UIntPtr hKey = (UIntPtr)hObject; return Handle.Call(delegate(IntPtr pb, uint cb, out uint cbResult) { 
                return NCryptExportKey(hKey, UIntPtr.Zero, typeBlob, IntPtr.Zero, pb, cb, out cbResult, flags); 
            });
        }
        // завершить создание ключа
        public void FinalizeKey(uint flags) { Handle.Check(NCryptFinalizeKey((UIntPtr)hObject, flags)); }

        // удалить ключ (дескриптор освобождается)
        public void Delete(uint flags) { Handle.Check(NCryptDeleteKey((UIntPtr)hObject, flags)); hObject = 0; }

        public uint GetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            // NCrypt counterparts of the BCrypt property helpers. Handle.GetParam and
            // Handle.SetParam use them, and so does key completion when it sets the export policy
            // before finalizing.
            uint cbResult; Handle.Check(Handle.NCryptGetProperty((UIntPtr)hObject, param, ptr, cb, out cbResult, flags)); return cbResult;
        }
        public void SetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            Handle.Check(Handle.NCryptSetProperty((UIntPtr)hObject, param, ptr, cb, flags));
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Провайдер хранения ключей NCrypt
    ///////////////////////////////////////////////////////////////////////////
    public partial struct NProviderHandle
    {
        /// <summary>
        /// Managed mirrors of native NCrypt structures. Sequential layout keeps field order and
        /// sizes as the native side reads them, and the string fields are raw pointers read with
        /// PtrToStringUni.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NCryptBuffer { public uint cbBuffer; public uint BufferType; public IntPtr pvBuffer; }
        [StructLayout(LayoutKind.Sequential)]
        private struct NCryptBufferDesc { public uint ulVersion; public uint cBuffers; public IntPtr pBuffers; }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NCryptKeyName { public IntPtr pszName; public IntPtr pszAlgid; public uint dwLegacyKeySpec; public uint dwFlags; }
        [StructLayout(LayoutKind.Sequential)]
        private struct NCryptAlgorithmName { public IntPtr pszName; public uint dwClass; public uint dwAlgOperations; public uint dwFlags; }

        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int NCryptOpenStorageProvider(out UIntPtr phProvider, string pszProviderName, uint dwFlags);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptFreeBuffer(IntPtr pvInput);
        [DllImport("ncrypt.dll")]
        private static extern int NCryptEnumAlgorithms(UIntPtr hProvider, uint dwAlgOperations, 
            out uint pdwAlgCount, out IntPtr ppAlgList, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int NCryptEnumKeys(UIntPtr hProvider, string pszScope, 
            out IntPtr ppKeyName, ref IntPtr ppEnumState, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int NCryptCreatePersistedKey(UIntPtr hProvider, out UIntPtr phKey, 
            string pszAlgId, string pszKeyName, uint dwLegacyKeySpec, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int NCryptOpenKey(UIntPtr hProvider, out UIntPtr phKey, 
            string pszKeyName, uint dwLegacyKeySpec, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        private static extern int NCryptImportKey(UIntPtr hProvider, UIntPtr hImportKey, string pszBlobType, 
            IntPtr pParameterList, out UIntPtr phKey, IntPtr pbData, uint cbData, uint dwFlags);

        // коды завершения перечисления
        private const int NTE_NO_MORE_ITEMS = unchecked((int)0x8009002A);
        /// <summary>
        /// Buffer type that tells NCryptImportKey the attached buffer holds the name under which to
        /// persist the imported key.
        /// </summary>
        private const uint NCRYPTBUFFER_PKCS_KEY_NAME = 45;

        // открыть провайдер
        public NProviderHandle(string name, uint flags)
        {
            UIntPtr handle; Handle.Check(NCryptOpenStorageProvider(out handle, name, flags)); 
            hObject = (ulong)handle;
        }
        // перечислить ключи
        public string[] EnumerateKeys(string scope, uint flags)
        {
            // Names are collected until NCryptEnumKeys reports NTE_NO_MORE_ITEMS; with no keys,
            // the first call ends the loop and an empty array is returned.
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>(); 
            // state starts at zero and is filled by NCrypt on the first call. It carries the
            // position between calls and is freed once after the loop, whether the loop ended
            // normally or threw.
            IntPtr state = IntPtr.Zero; try 
            { 
                for (;;)
                {
                    IntPtr ptr; int status = NCryptEnumKeys((UIntPtr)hObject, scope, out ptr, ref state, flags);
                    // проверить завершение перечисления
                    if (status == NTE_NO_MORE_ITEMS) break; Handle.Check(status); 
                    // Each key-name structure is a separate NCrypt allocation, freed right after
                    // its name is copied into a managed string.
                    try { NCryptKeyName keyName = (NCryptKeyName)Marshal.PtrToStructure(ptr, typeof(NCryptKeyName)); 
                        names.Add(Marshal.PtrToStringUni(keyName.pszName)); 
                    }
                    finally { NCryptFreeBuffer(ptr); }
                }
            }
            finally { if (state != IntPtr.Zero) NCryptFreeBuffer(state); }
            return names.ToArray();
        }
        // перечислить алгоритмы
        public string[] EnumerateAlgorithms(uint operations, uint flags)
        {
            // One call returns the whole list as count contiguous structures in a single NCrypt
            // buffer, freed in the finally block even if reading an entry throws.
            uint count; IntPtr ptr; Handle.Check(NCryptEnumAlgorithms((UIntPtr)hObject, operations, out count, out ptr, flags));
            try { string[] names = new string[count]; int size = Marshal.SizeOf(typeof(NCryptAlgorithmName)); 
                for (int i = 0; i < count; i++)
                {
                    // Entry i lies at ptr + i * size; for example, with a 24-byte structure the
                    // third entry starts 48 bytes in.
                    NCryptAlgorithmName alg = (NCryptAlgorithmName)Marshal.PtrToStructure(
                        new IntPtr(ptr.ToInt64() + i * size), typeof(NCryptAlgorithmName)); 
                    names[i] = Marshal.PtrToStringUni(alg.pszName); 
                }
                return names;
            }
            finally { NCryptFreeBuffer(ptr); }
        }
        // создать ключ (без имени - временный ключ)
        public NKeyHandle CreateKey(string name, string alg, uint keyType, int exportable, HandleAction action, uint flags)
        {
            // SILENT is stripped from the creation flags, and only SILENT is passed to
            // finalization: flags = MACHINE_KEY | SILENT (0x60) creates with 0x20 and finalizes
            // with 0x40. The export policy and the action both run before the key is finalized. If
            // either of them, or finalization, throws, the half-built key is destroyed and the
            // exception rethrown.
            UIntPtr hKey; Handle.Check(NCryptCreatePersistedKey((UIntPtr)hObject, out hKey, alg, name, keyType, 
                flags & ~NCRYPT.SILENT)); NKeyHandle handle = new NKeyHandle((ulong)hKey, 1); 
            // установить параметры и завершить создание ключа
            try { CompleteKey(handle, exportable, action, flags); return handle; } catch { handle.Destroy(); throw; }
        }
        // импортировать ключ (без имени - временный ключ)
        public NKeyHandle ImportKeyPair(string name, NKeyHandle hKey, string typeBlob, 
            IntPtr ptrBlob, uint cbBlob, int exportable, HandleAction action, uint flags)
        {
            // All three unmanaged pointers start at zero, so the finally block frees only the
            // blocks actually allocated, even if allocation stops partway.
            IntPtr ptrName = IntPtr.Zero; IntPtr ptrBuffer = IntPtr.Zero; IntPtr ptrDesc = IntPtr.Zero; try
            {
                // указать имя сохраняемого ключа
                if (name != null)
                {
                    ptrName = Marshal.StringToHGlobalUni(name); NCryptBuffer buffer = new NCryptBuffer(); 
                    // The size counts UTF-16 bytes including the terminating null: the name "key1"
                    // gives (4 + 1) * 2 = 10.
                    buffer.cbBuffer = (uint)(name.Length + 1) * 2; buffer.BufferType = NCRYPTBUFFER_PKCS_KEY_NAME; 
                    buffer.pvBuffer = ptrName; ptrBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(buffer)); 
                    Marshal.StructureToPtr(buffer, ptrBuffer, false); 

                    // The descriptor lists the single name buffer, and ulVersion is left at 0.
                    // Without a name, ptrDesc stays zero and no parameter list is passed.
                    NCryptBufferDesc desc = new NCryptBufferDesc(); desc.cBuffers = 1; desc.pBuffers = ptrBuffer; 
                    ptrDesc = Marshal.AllocHGlobal(Marshal.SizeOf(desc)); Marshal.StructureToPtr(desc, ptrDesc, false); 
                }
                // импортировать ключ без завершения
                UIntPtr hKeyPair; Handle.Check(NCryptImportKey((UIntPtr)hObject, (UIntPtr)(ulong)hKey, typeBlob, 
                    ptrDesc, out hKeyPair, ptrBlob, cbBlob, (flags & ~NCRYPT.SILENT) | NCRYPT.DO_NOT_FINALIZE)); 
                // The import asked NCrypt not to finalize, so the key is still open here.
                // Completion then finalizes it with only the SILENT bit of flags, as in CreateKey.
                NKeyHandle handle = new NKeyHandle((ulong)hKeyPair, 1); 

                // установить параметры и завершить создание ключа
                try { CompleteKey(handle, exportable, action, flags); return handle; } catch { handle.Destroy(); throw; }
            }
            finally {
                // The name buffers are freed only after NCryptImportKey returns, because the
                // descriptor points into them during the call.
                if (ptrDesc   != IntPtr.Zero) Marshal.FreeHGlobal(ptrDesc  ); 
                if (ptrBuffer != IntPtr.Zero) Marshal.FreeHGlobal(ptrBuffer); 
                if (ptrName   != IntPtr.Zero) Marshal.FreeHGlobal(ptrName  ); 
            }
        }
        // открыть ключ
        public NKeyHandle OpenKey(string name, uint keyType, uint flags)
        {
            // Unlike CreateKey and ImportKeyPair, this passes flags through unchanged, SILENT
            // included.
            UIntPtr hKey; Handle.Check(NCryptOpenKey((UIntPtr)hObject, out hKey, name, keyType, flags)); 
            return new NKeyHandle((ulong)hKey, 1);
        }
        // установить параметры и завершить создание ключа
        private static void CompleteKey(NKeyHandle hKey, int exportable, HandleAction action, uint flags)
        {
            // разрешить экспорт ключа
            if (exportable != 0) Handle.SetParam(hKey, NS.NCRYPT_EXPORT_POLICY_PROPERTY, 
                NS.NCRYPT_ALLOW_EXPORT_FLAG | NS.NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG, 0); 

            // установить параметры ключа
            if (action != null) action(hKey); hKey.FinalizeKey(flags & NCRYPT.SILENT);
        }
        public uint GetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            uint cbResult; Handle.Check(Handle.NCryptGetProperty((UIntPtr)hObject, param, ptr, cb, out cbResult, flags)); return cbResult;
        }
        public void SetParam(string param, IntPtr ptr, uint cb, uint flags)
        {
            Handle.Check(Handle.NCryptSetProperty((UIntPtr)hObject, param, ptr, cb, flags));
        }
    }
}
