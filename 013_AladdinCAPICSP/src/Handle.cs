/*
 * Wraps CryptoAPI functions from advapi32.dll in handle classes that each own one native provider,
 * key or hash handle and release it at most once on Dispose. Every wrapper calls the native
 * function, passes its result to NativeMethods.Check, and only then wraps the new raw handle, so a
 * failed call never yields a handle object. Outputs of unknown length (parameters, signatures,
 * exported blobs, container names) use two calls: a size query with no buffer, then a fill, then a
 * trim to the reported length. Context handles share one native context by reference counting
 * (AddRef) or move ownership with Detach. The static Handle class adds typed parameter get/set
 * helpers and a Destroy that accepts null. HashHandle.VerifySignature turns only the bad-signature
 * error into false and throws on any other error.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Функции CryptoAPI (advapi32.dll)

	internal static class NativeMethods
	{
		/// <summary>
		/// Every import below binds to this one library name.
		/// </summary>
		private const string ADVAPI32 = "advapi32.dll";

		/// <summary>
		/// SetLastError = true on every import lets Check read the failing call's error through
		/// Marshal.GetLastWin32Error. The Unicode charset goes with the W entry points that take
		/// strings.
		/// </summary>
		[DllImport(ADVAPI32, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptAcquireContextW(out IntPtr phProv,
			string szContainer, string szProvider, uint dwProvType, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptContextAddRef(IntPtr hProv, IntPtr pdwReserved, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptGetProvParam(IntPtr hProv,
			uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptSetProvParam(IntPtr hProv, uint dwParam, byte[] pbData, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptSetProvParam(IntPtr hProv, uint dwParam, IntPtr pbData, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptGenKey(IntPtr hProv, uint Algid, uint dwFlags, out IntPtr phKey);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptGetUserKey(IntPtr hProv, uint dwKeySpec, out IntPtr phUserKey);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptDestroyKey(IntPtr hKey);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptDuplicateKey(IntPtr hKey, IntPtr pdwReserved, uint dwFlags, out IntPtr phKey);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptGetKeyParam(IntPtr hKey,
			uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptSetKeyParam(IntPtr hKey, uint dwParam, byte[] pbData, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptSetKeyParam(IntPtr hKey, uint dwParam, IntPtr pbData, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptExportKey(IntPtr hKey, IntPtr hExpKey,
			uint dwBlobType, uint dwFlags, IntPtr pbData, ref uint pdwDataLen);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptImportKey(IntPtr hProv,
			IntPtr pbData, uint dwDataLen, IntPtr hPubKey, uint dwFlags, out IntPtr phKey);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptEncrypt(IntPtr hKey, IntPtr hHash,
			bool Final, uint dwFlags, IntPtr pbData, ref uint pdwDataLen, uint dwBufLen);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptDecrypt(IntPtr hKey, IntPtr hHash,
			bool Final, uint dwFlags, IntPtr pbData, ref uint pdwDataLen);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptCreateHash(IntPtr hProv,
			uint Algid, IntPtr hKey, uint dwFlags, out IntPtr phHash);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptDestroyHash(IntPtr hHash);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptHashData(IntPtr hHash, IntPtr pbData, uint dwDataLen, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptGetHashParam(IntPtr hHash,
			uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptSetHashParam(IntPtr hHash, uint dwParam, byte[] pbData, uint dwFlags);
		[DllImport(ADVAPI32, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptSignHashW(IntPtr hHash, uint dwKeySpec,
			string szDescription, uint dwFlags, byte[] pbSignature, ref uint pdwSigLen);
		[DllImport(ADVAPI32, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptVerifySignatureW(IntPtr hHash, byte[] pbSignature,
			uint dwSigLen, IntPtr hPubKey, string szDescription, uint dwFlags);
		[DllImport(ADVAPI32, SetLastError = true)]
		public static extern bool CryptGenRandom(IntPtr hProv, uint dwLen, byte[] pbBuffer);

		// проверить результат функции
		public static void Check(bool result)
		{
			// Must run right after the native call, before any other call can overwrite the
			// thread's last error. A false result becomes a CryptographicException built from that
			// error code.
			if (!result) throw new CryptographicException(Marshal.GetLastWin32Error());
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Типы ключей (AT_*)

	public static class AT
	{
		/// <summary>
		/// These values are passed as the keyType argument of GetUserKey and SignHash.
		/// </summary>
		public const int KEYEXCHANGE = 1;
		public const int SIGNATURE   = 2;
	}

	////////////////////////////////////////////////////////////////////////////
	// Параметры провайдера (PP_*)

	public static class PP
	{
		/// <summary>
		/// Parameter identifiers passed to the GetParam, GetParamL, GetParamS and SetParam helpers
		/// for provider and container handles.
		/// </summary>
		public const uint ENUMCONTAINERS		= 2;
		public const uint NAME					= 4;
		public const uint VERSION				= 5;
		public const uint CONTAINER				= 6;
		public const uint PROVTYPE				= 16;
		public const uint KEYEXCHANGE_PIN		= 32;
		public const uint SIGNATURE_PIN			= 33;
		public const uint SMARTCARD_READER		= 43;
		public const uint UNIQUE_CONTAINER		= 36;
	}

	////////////////////////////////////////////////////////////////////////////
	// Параметры ключа (KP_*)

	public static class KP
	{
		/// <summary>
		/// Parameter identifiers for the KeyHandle overloads of the Handle helpers.
		/// </summary>
		public const uint IV			= 1;
		public const uint MODE			= 4;
		public const uint ALGID			= 7;
		public const uint BLOCKLEN		= 8;
		public const uint KEYLEN		= 9;
		public const uint X				= 14;
		public const uint CERTIFICATE	= 26;
	}

	////////////////////////////////////////////////////////////////////////////
	// Параметры хэширования (HP_*)

	public static class HP
	{
		/// <summary>
		/// Parameter identifiers for the HashHandle overloads of the Handle helpers.
		/// </summary>
		public const uint ALGID			= 1;
		public const uint HASHVAL		= 2;
		public const uint HASHSIZE		= 4;
		public const uint HMAC_INFO		= 5;
	}

	////////////////////////////////////////////////////////////////////////////
	// Описатель объекта CryptoAPI

	public abstract class CryptHandle : IDisposable
	{
		// значение описателя
		protected IntPtr value;

		// конструктор
		protected CryptHandle(IntPtr value) { this.value = value; }

		// значение описателя
		public IntPtr Value { get { return value; } }

		// признак действительного описателя
		public bool Valid() { return value != IntPtr.Zero; }

		// преобразование типа
		public static explicit operator IntPtr(CryptHandle handle)
		{
			// A null handle converts to IntPtr.Zero. This lets callers pass null where the native
			// API accepts no handle, such as the import key in ImportKey or the key in CreateHash.
			return (handle != null) ? handle.value : IntPtr.Zero;
		}
		// освободить описатель
		protected abstract bool Release(IntPtr value);

		// освободить описатель
		public void Dispose()
		{
			// описатель освобождается один раз
			IntPtr value = this.value; if (value == IntPtr.Zero) return;

			// освободить описатель (ошибка освобождения не передается: вызов из финализаторов)
			this.value = IntPtr.Zero; Release(value);
		}
		// отсоединить описатель
		internal IntPtr Detach() { IntPtr value = this.value; this.value = IntPtr.Zero; return value; }
	}

	////////////////////////////////////////////////////////////////////////////
	// Контекст провайдера (HCRYPTPROV)

	public class ContextHandle : CryptHandle
	{
		// конструктор
		public ContextHandle(IntPtr value) : base(value) {}

		// освободить контекст
		protected override bool Release(IntPtr value)
		{
			// The boolean result goes back to Dispose, which ignores it.
			return NativeMethods.CryptReleaseContext(value, 0);
		}
		// получить дополнительную ссылку на контекст
		protected IntPtr AddRef()
		{
			// Raises the native reference count and returns the same raw value. Each wrapper built
			// from it owns one reference, so every such wrapper must be disposed separately.
			NativeMethods.Check(NativeMethods.CryptContextAddRef(value, IntPtr.Zero, 0)); return value;
		}
		// версия провайдера
		public uint GetProviderVersion() { return Handle.GetParamL(this, PP.VERSION, 0); }

		// сгенерировать ключ
		public KeyHandle GenerateKey(uint algID, uint flags)
		{
			// Check throws before the KeyHandle is built, so a failed generation leaves nothing to
			// dispose. The caller owns the returned handle.
			IntPtr hKey; NativeMethods.Check(
				NativeMethods.CryptGenKey(value, algID, flags, out hKey)
			);
			return new KeyHandle(hKey);
		}
		// получить ключ контейнера
		public KeyHandle GetUserKey(uint keyType)
		{
			IntPtr hKey; NativeMethods.Check(
				NativeMethods.CryptGetUserKey(value, keyType, out hKey)
			);
			return new KeyHandle(hKey);
		}
		// импортировать ключ
		public KeyHandle ImportKey(KeyHandle hImportKey, IntPtr ptrBlob, uint cbBlob, uint flags)
		{
			// The null or zero import key converts to IntPtr.Zero, which imports the blob without
			// decrypting it with another key.
			IntPtr hKey; NativeMethods.Check(NativeMethods.CryptImportKey(
				value, ptrBlob, cbBlob, (IntPtr)hImportKey, flags, out hKey
			));
			return new KeyHandle(hKey);
		}
		// импортировать ключ
		public KeyHandle ImportKey(KeyHandle hImportKey, byte[] blob, uint cbBlob, uint flags)
		{
			// The array is pinned so the garbage collector cannot move it while the native call
			// reads from its address. cbBlob may be smaller than blob.Length.
			GCHandle pin = GCHandle.Alloc(blob, GCHandleType.Pinned); try
			{
				// импортировать ключ
				return ImportKey(hImportKey, pin.AddrOfPinnedObject(), cbBlob, flags);
			}
			finally { pin.Free(); }
		}
		// создать хэширование
		public HashHandle CreateHash(uint algID, KeyHandle hKey, uint flags)
		{
			// hKey may be null or KeyHandle.Zero for a plain hash. The returned HashHandle is
			// owned by the caller.
			IntPtr hHash; NativeMethods.Check(NativeMethods.CryptCreateHash(
				value, algID, (IntPtr)hKey, flags, out hHash
			));
			return new HashHandle(hHash);
		}
		// подписать хэш-значение
		public byte[] SignHash(uint keyType, HashHandle hHash, uint flags)
		{
			// определить размер подписи
			uint cb = 0; NativeMethods.Check(NativeMethods.CryptSignHashW(
				(IntPtr)hHash, keyType, null, flags, null, ref cb
			));
			// получить подпись
			byte[] signature = new byte[cb]; NativeMethods.Check(NativeMethods.CryptSignHashW(
				(IntPtr)hHash, keyType, null, flags, signature, ref cb
			));
			// вернуть подпись
			if (cb != signature.Length) Array.Resize(ref signature, (int)cb); return signature;
		}
		// сгенерировать случайные данные
		public void Generate(byte[] buffer, int bufferOff, int bufferLen)
		{
			// CryptGenRandom fills its array from index zero. The bytes are therefore generated
			// into a temporary array and then copied to bufferOff. For example, bufferOff 8 and
			// bufferLen 16 fill buffer[8..23].
			byte[] data = new byte[bufferLen]; NativeMethods.Check(
				NativeMethods.CryptGenRandom(value, (uint)bufferLen, data)
			);
			Array.Copy(data, 0, buffer, bufferOff, bufferLen);
		}
		// установить параметр
		public void SetParam(uint param, IntPtr data, uint flags)
		{
			NativeMethods.Check(NativeMethods.CryptSetProvParam(value, param, data, flags));
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Описатель провайдера

	public class ProviderHandle : ContextHandle
	{
		// тип и имя провайдера
		private uint type; private string name;

		// открыть провайдер
		public ProviderHandle(uint type, string name, string container, uint flags) 
			: base(Acquire(type, name, container, flags)) { this.type = type; this.name = name; }

		// дополнительная ссылка на провайдер
		internal ProviderHandle(ProviderHandle hProvider) 
			: base(hProvider.AddRef()) { type = hProvider.type; name = hProvider.name; }

		// открыть провайдер без контейнера
		public ProviderHandle(uint type, string name) : this(type, name, null, CRYPT_VERIFYCONTEXT) {}

		// флаги открытия
		internal const uint CRYPT_VERIFYCONTEXT  = 0xF0000000;
		/// <summary>
		/// AcquireContainer uses this flag to return a zero handle, and DeleteContainer always adds
		/// it.
		/// </summary>
		internal const uint CRYPT_DELETEKEYSET   = 0x00000010;

		// открыть контекст
		internal static IntPtr Acquire(uint type, string name, string container, uint flags)
		{
			// The native function takes the container name before the provider name, so the
			// arguments are reordered here. Only the raw handle is returned, and the caller must
			// wrap it so it gets released.
			IntPtr hProv; NativeMethods.Check(NativeMethods.CryptAcquireContextW(
				out hProv, container, name, type, flags
			));
			return hProv;
		}
		// имя провайдера
		public string Name { get { return Handle.GetParamS(this, PP.NAME, 0); } }

		// тип провайдера
		public uint Type { get { return Handle.GetParamL(this, PP.PROVTYPE, 0); } }

		// контекст провайдера
		public ContextHandle Context { get { return new ContextHandle(AddRef()); } }

		// открыть контейнер
		public ContainerHandle AcquireContainer(string container, uint flags)
		{
			// открыть контейнер
			IntPtr hProv = Acquire(type, name, container, flags);

			// при удалении описатель не возвращается
			return new ContainerHandle((flags & CRYPT_DELETEKEYSET) != 0 ? IntPtr.Zero : hProv);
		}
		// удалить контейнер
		public void DeleteContainer(string container, uint flags)
		{
			// The value returned by Acquire is discarded on purpose, following the same rule
			// AcquireContainer applies when the delete flag is set.
			Acquire(type, name, container, flags | CRYPT_DELETEKEYSET);
		}
		// перечислить контейнеры
		public string[] EnumerateContainers(uint flags)
		{
			// CRYPT_FIRST, CRYPT_NEXT и код окончания перечисления
			const uint CRYPT_FIRST = 1; const uint CRYPT_NEXT = 2; 
			// This error ends the enumeration. On the size query it means there are no containers
			// and an empty array is returned. Inside the loop it means the last name has been
			// read.
			const int ERROR_NO_MORE_ITEMS = 259; 

			// создать список имен
			List<string> names = new List<string>(); uint cbMax = 0; 

			// определить максимальный размер имени
			if (!NativeMethods.CryptGetProvParam(value, PP.ENUMCONTAINERS, null, ref cbMax, flags | CRYPT_FIRST))
			{
				// проверить код ошибки
				int code = Marshal.GetLastWin32Error(); if (code == ERROR_NO_MORE_ITEMS) 
					return names.ToArray(); throw new CryptographicException(code);
			}
			// для всех контейнеров
			byte[] buffer = new byte[cbMax]; for (uint first = CRYPT_FIRST; ; first = CRYPT_NEXT)
			{
				// получить имя контейнера
				uint cb = (uint)buffer.Length; 
				// cb is reset to the full buffer size on every pass because each call shrinks it
				// to the length of the name just read. Without the reset, after a 5-byte name in a
				// 40-byte buffer the next call would be offered only 5 bytes. The first pass sends
				// CRYPT_FIRST, and later passes send CRYPT_NEXT.
				if (!NativeMethods.CryptGetProvParam(value, PP.ENUMCONTAINERS, buffer, ref cb, flags | first))
				{
					// проверить код ошибки
					int code = Marshal.GetLastWin32Error(); if (code == ERROR_NO_MORE_ITEMS) 
						break; throw new CryptographicException(code);
				}
				// добавить имя в список
				names.Add(Handle.DecodeString(buffer, (int)cb)); 
			}
			// Names appear in the order the provider enumerates them, with no sorting and no
			// duplicate removal.
			return names.ToArray(); 
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Описатель контейнера

	public class ContainerHandle : ContextHandle
	{
		// отсутствующий описатель
		public static readonly ContainerHandle Zero = new ContainerHandle(IntPtr.Zero);

		// конструктор
		public ContainerHandle(IntPtr value) : base(value) {}

		// конструктор (контекст передается контейнеру)
		public ContainerHandle(ContextHandle hContext) : base(hContext.Detach()) {}

		// контекст контейнера
		public ContextHandle Context { get { return new ContextHandle(AddRef()); } }

		// имя считывателя
		public string ReaderName { get { return Handle.GetParamS(this, PP.SMARTCARD_READER, 0); } }
	}

	////////////////////////////////////////////////////////////////////////////
	// Описатель ключа (HCRYPTKEY)

	public class KeyHandle : CryptHandle
	{
		// отсутствующий ключ
		public static readonly KeyHandle Zero = new KeyHandle(IntPtr.Zero);

		// конструктор
		public KeyHandle(IntPtr value) : base(value) {}

		// освободить ключ
		protected override bool Release(IntPtr value) { return NativeMethods.CryptDestroyKey(value); }

		// создать копию ключа
		public KeyHandle Duplicate()
		{
			// Produces a second native handle that the caller owns and disposes separately from
			// this one.
			IntPtr hKey; NativeMethods.Check(
				NativeMethods.CryptDuplicateKey(value, IntPtr.Zero, 0, out hKey)
			);
			return new KeyHandle(hKey);
		}
		// установить параметр
		public void SetParam(uint param, IntPtr data, uint flags)
		{
			NativeMethods.Check(NativeMethods.CryptSetKeyParam(value, param, data, flags));
		}
		// экспортировать ключ (при нулевом буфере возвращается требуемый размер)
		public uint Export(KeyHandle hExportKey, uint blobType, uint flags, IntPtr ptrBlob, uint cbBlob)
		{
			// With a zero pointer and size zero, the native call writes the required size into
			// cbBlob. With a buffer, it writes the number of bytes actually exported.
			NativeMethods.Check(NativeMethods.CryptExportKey(
				value, (IntPtr)hExportKey, blobType, flags, ptrBlob, ref cbBlob
			));
			return cbBlob;
		}
		// экспортировать ключ
		public byte[] Export(KeyHandle hExportKey, uint blobType, uint flags)
		{
			// определить размер ключа
			byte[] blob = new byte[Export(hExportKey, blobType, flags, IntPtr.Zero, 0)];

			// экспортировать ключ
			GCHandle pin = GCHandle.Alloc(blob, GCHandleType.Pinned); try
			{
				// The filling call may report fewer bytes than the size query. The blob is then
				// trimmed to cb, so no trailing unused bytes are returned.
				uint cb = Export(hExportKey, blobType, flags, pin.AddrOfPinnedObject(), (uint)blob.Length);

				// вернуть ключ
				if (cb != blob.Length) Array.Resize(ref blob, (int)cb); return blob;
			}
			finally { pin.Free(); }
		}
		// зашифровать данные (буфер должен вмещать результат)
		public int Encrypt(byte[] data, int dataOff, int dataLen, 
			int final, uint flags, byte[] buffer, int bufferOff)
		{
			// CryptEncrypt works in place, so the plaintext is first copied to the output
			// position. The buffer must hold dataLen bytes from bufferOff, plus any growth of the
			// final block.
			Array.Copy(data, dataOff, buffer, bufferOff, dataLen); 

			// зашифровать данные
			GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned); try
			{
				// The pointer is moved to bufferOff by 64-bit address arithmetic. The space from
				// bufferOff to the end of the array is given as the capacity, so a final call may
				// return a cb larger than dataLen.
				uint cb = (uint)dataLen; NativeMethods.Check(NativeMethods.CryptEncrypt(
					value, IntPtr.Zero, final != 0, flags, 
					new IntPtr(pin.AddrOfPinnedObject().ToInt64() + bufferOff), 
					ref cb, (uint)(buffer.Length - bufferOff)
				));
				return (int)cb;
			}
			finally { pin.Free(); }
		}
		// зашифровать данные
		public byte[] Encrypt(byte[] data, uint flags)
		{
			// определить размер результата
			uint cb = (uint)data.Length; NativeMethods.Check(NativeMethods.CryptEncrypt(
				value, IntPtr.Zero, true, flags, IntPtr.Zero, ref cb, 0
			));
			// зашифровать данные
			byte[] buffer = new byte[System.Math.Max(cb, (uint)data.Length)]; 
			
			// The buffer is the larger of the reported size and the input length, because the
			// in-place overload first copies all input bytes into it. final is 1, so this is a
			// one-shot encryption.
			int length = Encrypt(data, 0, data.Length, 1, flags, buffer, 0); 

			// вернуть результат
			if (length != buffer.Length) Array.Resize(ref buffer, length); return buffer; 
		}
		// расшифровать данные
		public int Decrypt(byte[] data, int dataOff, int dataLen, 
			int final, uint flags, byte[] buffer, int bufferOff)
		{
			// скопировать данные
			byte[] temp = new byte[dataLen]; Array.Copy(data, dataOff, temp, 0, dataLen); 

			// расшифровать данные
			GCHandle pin = GCHandle.Alloc(temp, GCHandleType.Pinned); try
			{
				// Decryption runs in place on a private copy, so the caller's data array is never
				// changed. On return, cb holds the plaintext length, and only those cb bytes are
				// copied into buffer.
				uint cb = (uint)dataLen; NativeMethods.Check(NativeMethods.CryptDecrypt(
					value, IntPtr.Zero, final != 0, flags, pin.AddrOfPinnedObject(), ref cb
				));
				// скопировать результат
				Array.Copy(temp, 0, buffer, bufferOff, cb); return (int)cb;
			}
			finally { pin.Free(); }
		}
		// расшифровать данные
		public byte[] Decrypt(byte[] data, uint flags)
		{
			// расшифровать данные
			byte[] buffer = new byte[data.Length]; 
			
			// The output is written from a temporary array of data.Length bytes, so a buffer of
			// data.Length bytes is large enough. The resize always trims the buffer to the
			// decrypted length.
			int length = Decrypt(data, 0, data.Length, 1, flags, buffer, 0); 

			// вернуть результат
			Array.Resize(ref buffer, length); return buffer; 
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Описатель хэширования (HCRYPTHASH)

	public class HashHandle : CryptHandle
	{
		// конструктор
		public HashHandle(IntPtr value) : base(value) {}

		// освободить хэширование
		protected override bool Release(IntPtr value) { return NativeMethods.CryptDestroyHash(value); }

		// захэшировать данные
		public void HashData(byte[] data, int dataOff, uint dataLen, uint flags)
		{
			// The array is pinned so its address stays fixed during the native call.
			GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned); try
			{
				// Adding dataOff to the pinned address hashes from that offset without copying the
				// data. dataLen must not go past the end of the array.
				NativeMethods.Check(NativeMethods.CryptHashData(value, 
					new IntPtr(pin.AddrOfPinnedObject().ToInt64() + dataOff), dataLen, flags
				));
			}
			finally { pin.Free(); }
		}
		// проверить подпись хэш-значения
		public bool VerifySignature(byte[] signature, KeyHandle hPublicKey, uint flags)
		{
			// код неверной подписи
			const int NTE_BAD_SIGNATURE = unchecked((int)0x80090006); 

			// проверить подпись
			if (NativeMethods.CryptVerifySignatureW(value, signature, 
				(uint)signature.Length, (IntPtr)hPublicKey, null, flags)) return true;

			// проверить код ошибки
			int code = Marshal.GetLastWin32Error(); if (code == NTE_BAD_SIGNATURE) 
				return false; throw new CryptographicException(code);
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Параметры объектов CryptoAPI

	public static class Handle
	{
		// освободить описатель (допускается отсутствующий описатель)
		public static void Destroy(this CryptHandle handle) { if (handle != null) handle.Dispose(); }

		// раскодировать строку (однобайтовая кодировка, до нулевого символа)
		internal static string DecodeString(byte[] data, int length)
		{
			// The string stops at the first zero byte within length, or at length when there is
			// none. For example, the bytes 'a','b',0,'x' with length 4 decode to "ab".
			int count = Array.IndexOf(data, (byte)0, 0, length); if (count < 0) count = length;
			
			// Uses Encoding.Default as the byte-to-character mapping, so the text depends on that
			// encoding.
			return Encoding.Default.GetString(data, 0, count); 
		}
		// закодировать строку (однобайтовая кодировка, с нулевым символом)
		internal static byte[] EncodeString(string value)
		{
			// Appends a zero character before encoding, so the bytes end with a terminator. "ab"
			// becomes 'a','b',0 under a single-byte default encoding.
			return Encoding.Default.GetBytes(value + "\0"); 
		}
		// функция получения параметра
		private delegate bool GetParamFunc(IntPtr handle, uint param, byte[] data, ref uint cb, uint flags);

		// получить параметр
		private static byte[] GetParam(GetParamFunc func, CryptHandle handle, uint param, uint flags)
		{
			// определить размер параметра
			uint cb = 0; NativeMethods.Check(func((IntPtr)handle, param, null, ref cb, flags));

			// получить параметр
			byte[] data = new byte[cb]; NativeMethods.Check(func((IntPtr)handle, param, data, ref cb, flags));

			// вернуть параметр
			if (cb != data.Length) Array.Resize(ref data, (int)cb); return data;
		}
		// получить параметр провайдера
		public static byte[] GetParam(ContextHandle handle, uint param, uint flags)
		{
			// The native function is passed as a GetParamFunc delegate, so provider, key and hash
			// parameters share the same size-query, fill and trim logic.
			return GetParam(NativeMethods.CryptGetProvParam, handle, param, flags);
		}
		// получить параметр ключа
		public static byte[] GetParam(KeyHandle handle, uint param, uint flags)
		{
			return GetParam(NativeMethods.CryptGetKeyParam, handle, param, flags);
		}
		// получить параметр хэширования
		public static byte[] GetParam(HashHandle handle, uint param, uint flags)
		{
			return GetParam(NativeMethods.CryptGetHashParam, handle, param, flags);
		}
		// получить числовой параметр
		public static uint GetParamL(ContextHandle handle, uint param, uint flags)
		{
			// Reads the first four bytes in machine byte order. A parameter shorter than four
			// bytes makes BitConverter throw.
			return BitConverter.ToUInt32(GetParam(handle, param, flags), 0);
		}
		public static uint GetParamL(KeyHandle handle, uint param, uint flags)
		{
			return BitConverter.ToUInt32(GetParam(handle, param, flags), 0);
		}
		public static uint GetParamL(HashHandle handle, uint param, uint flags)
		{
			return BitConverter.ToUInt32(GetParam(handle, param, flags), 0);
		}
		// получить строковый параметр
		public static string GetParamS(ContextHandle handle, uint param, uint flags)
		{
			// The whole returned buffer is decoded, so any terminator the API includes is dropped
			// by DecodeString.
			byte[] data = GetParam(handle, param, flags); return DecodeString(data, data.Length);
		}
		public static string GetParamS(KeyHandle handle, uint param, uint flags)
		{
			byte[] data = GetParam(handle, param, flags); return DecodeString(data, data.Length);
		}
		// установить параметр провайдера
		public static void SetParam(ContextHandle handle, uint param, byte[] data, uint flags)
		{
			NativeMethods.Check(NativeMethods.CryptSetProvParam((IntPtr)handle, param, data, flags));
		}
		public static void SetParam(ContextHandle handle, uint param, uint value, uint flags)
		{
			// BitConverter.GetBytes yields four bytes in machine byte order, the same layout
			// GetParamL reads back.
			SetParam(handle, param, BitConverter.GetBytes(value), flags);
		}
		public static void SetParam(ContextHandle handle, uint param, string value, uint flags)
		{
			// The string is sent zero-terminated, as produced by EncodeString.
			SetParam(handle, param, EncodeString(value), flags);
		}
		public static void SetParam(ContextHandle handle, uint param, IntPtr data, uint flags)
		{
			handle.SetParam(param, data, flags);
		}
		// установить параметр ключа
		public static void SetParam(KeyHandle handle, uint param, byte[] data, uint flags = 0)
		{
			// flags defaults to 0 for key parameters only. The provider and hash overloads require
			// an explicit value.
			NativeMethods.Check(NativeMethods.CryptSetKeyParam((IntPtr)handle, param, data, flags));
		}
		public static void SetParam(KeyHandle handle, uint param, uint value, uint flags = 0)
		{
			SetParam(handle, param, BitConverter.GetBytes(value), flags);
		}
		public static void SetParam(KeyHandle handle, uint param, string value, uint flags = 0)
		{
			SetParam(handle, param, EncodeString(value), flags);
		}
		public static void SetParam(KeyHandle handle, uint param, IntPtr data, uint flags)
		{
			handle.SetParam(param, data, flags);
		}
		// установить параметр хэширования
		public static void SetParam(HashHandle handle, uint param, byte[] data, uint flags)
		{
			// Like the other byte[] setters, this passes the array directly and throws through
			// Check if the native call fails.
			NativeMethods.Check(NativeMethods.CryptSetHashParam((IntPtr)handle, param, data, flags));
		}
		public static void SetParam(HashHandle handle, uint param, uint value, uint flags)
		{
			SetParam(handle, param, BitConverter.GetBytes(value), flags);
		}
		public static void SetParam(HashHandle handle, uint param, string value, uint flags)
		{
			SetParam(handle, param, EncodeString(value), flags);
		}
	}
}
