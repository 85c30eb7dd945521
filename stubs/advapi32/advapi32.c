/* Stand-in for the Windows CryptoAPI (advapi32.dll, and the crypt32.dll store calls), which does
 * not exist here: exactly the functions Aladdin.CAPI.CSP (013), Aladdin.CAPI.ANSI.Microsoft.CSP
 * (007) and Aladdin.SecureLogon (073; its context call is the ANSI form under Mono) import, answering as a Windows machine on which none of the named providers is installed.
 * Acquiring a context fails with NTE_KEYSET_NOT_DEF (a provider name is given) or
 * NTE_PROV_TYPE_NOT_DEF (only a type), so no handle ever exists and every other call fails as on
 * an invalid handle. Nothing is computed and no key is made. The error code is left in errno,
 * which Mono reads for Marshal.GetLastWin32Error on SetLastError imports. */
#include <errno.h>
#include <stdint.h>
#include <stddef.h>

#define NTE_BAD_UID           ((int)0x80090001)
#define NTE_BAD_HASH          ((int)0x80090002)
#define NTE_BAD_KEY           ((int)0x80090003)
#define NTE_PROV_TYPE_NOT_DEF ((int)0x80090017)
#define NTE_KEYSET_NOT_DEF    ((int)0x80090019)
#define ERROR_FILE_NOT_FOUND  2
#define ERROR_INVALID_HANDLE  6

typedef uintptr_t HANDLE_T;
typedef uint16_t WCHAR_T;

static int fail(int code) { errno = code; return 0; }

/* advapi32.dll: provider contexts */
int CryptAcquireContextW(HANDLE_T *phProv, const WCHAR_T *container, const WCHAR_T *provider,
                         uint32_t type, uint32_t flags)
{
    if (phProv) *phProv = 0;
    return fail(provider ? NTE_KEYSET_NOT_DEF : NTE_PROV_TYPE_NOT_DEF);
}
int CryptAcquireContextA(HANDLE_T *phProv, const char *container, const char *provider,
                         uint32_t type, uint32_t flags)
{
    if (phProv) *phProv = 0;
    return fail(provider ? NTE_KEYSET_NOT_DEF : NTE_PROV_TYPE_NOT_DEF);
}
int CryptReleaseContext(HANDLE_T hProv, uint32_t flags) { return fail(NTE_BAD_UID); }
int CryptContextAddRef(HANDLE_T hProv, void *reserved, uint32_t flags) { return fail(NTE_BAD_UID); }
int CryptGetProvParam(HANDLE_T hProv, uint32_t param, uint8_t *data, uint32_t *len, uint32_t flags)
{
    return fail(NTE_BAD_UID);
}
int CryptSetProvParam(HANDLE_T hProv, uint32_t param, const uint8_t *data, uint32_t flags)
{
    return fail(NTE_BAD_UID);
}
int CryptGenRandom(HANDLE_T hProv, uint32_t len, uint8_t *buffer) { return fail(NTE_BAD_UID); }

/* advapi32.dll: keys */
int CryptGenKey(HANDLE_T hProv, uint32_t alg, uint32_t flags, HANDLE_T *phKey) { return fail(NTE_BAD_UID); }
int CryptGetUserKey(HANDLE_T hProv, uint32_t keySpec, HANDLE_T *phKey) { return fail(NTE_BAD_UID); }
int CryptImportKey(HANDLE_T hProv, const uint8_t *data, uint32_t len, HANDLE_T hPubKey, uint32_t flags,
                   HANDLE_T *phKey)
{
    return fail(NTE_BAD_UID);
}
int CryptDestroyKey(HANDLE_T hKey) { return fail(NTE_BAD_KEY); }
int CryptDuplicateKey(HANDLE_T hKey, void *reserved, uint32_t flags, HANDLE_T *phKey) { return fail(NTE_BAD_KEY); }
int CryptGetKeyParam(HANDLE_T hKey, uint32_t param, uint8_t *data, uint32_t *len, uint32_t flags)
{
    return fail(NTE_BAD_KEY);
}
int CryptSetKeyParam(HANDLE_T hKey, uint32_t param, const uint8_t *data, uint32_t flags) { return fail(NTE_BAD_KEY); }
int CryptExportKey(HANDLE_T hKey, HANDLE_T hExpKey, uint32_t blobType, uint32_t flags, uint8_t *data, uint32_t *len)
{
    return fail(NTE_BAD_KEY);
}
int CryptEncrypt(HANDLE_T hKey, HANDLE_T hHash, int final, uint32_t flags, uint8_t *data, uint32_t *len,
                 uint32_t bufLen)
{
    return fail(NTE_BAD_KEY);
}
int CryptDecrypt(HANDLE_T hKey, HANDLE_T hHash, int final, uint32_t flags, uint8_t *data, uint32_t *len)
{
    return fail(NTE_BAD_KEY);
}

/* advapi32.dll: hashes and signatures */
int CryptCreateHash(HANDLE_T hProv, uint32_t alg, HANDLE_T hKey, uint32_t flags, HANDLE_T *phHash)
{
    return fail(NTE_BAD_UID);
}
int CryptDeriveKey(HANDLE_T hProv, uint32_t alg, HANDLE_T hBaseData, uint32_t flags, HANDLE_T *phKey)
{
    return fail(NTE_BAD_UID);
}
int CryptDestroyHash(HANDLE_T hHash) { return fail(NTE_BAD_HASH); }
int CryptHashData(HANDLE_T hHash, const uint8_t *data, uint32_t len, uint32_t flags) { return fail(NTE_BAD_HASH); }
int CryptGetHashParam(HANDLE_T hHash, uint32_t param, uint8_t *data, uint32_t *len, uint32_t flags)
{
    return fail(NTE_BAD_HASH);
}
int CryptSetHashParam(HANDLE_T hHash, uint32_t param, const uint8_t *data, uint32_t flags) { return fail(NTE_BAD_HASH); }
int CryptSignHashW(HANDLE_T hHash, uint32_t keySpec, const WCHAR_T *description, uint32_t flags,
                   uint8_t *signature, uint32_t *len)
{
    return fail(NTE_BAD_HASH);
}
int CryptVerifySignatureW(HANDLE_T hHash, const uint8_t *signature, uint32_t len, HANDLE_T hPubKey,
                          const WCHAR_T *description, uint32_t flags)
{
    return fail(NTE_BAD_HASH);
}

/* crypt32.dll: certificate stores (no system store here) */
void *CertOpenStore(const char *storeProvider, uint32_t encoding, HANDLE_T hProv, uint32_t flags, const void *para)
{
    errno = ERROR_FILE_NOT_FOUND;
    return NULL;
}
int CertAddEncodedCertificateToStore(void *hStore, uint32_t encoding, const uint8_t *cert, uint32_t len,
                                     uint32_t disposition, void *context)
{
    return fail(ERROR_INVALID_HANDLE);
}
int CertCloseStore(void *hStore, uint32_t flags) { return fail(ERROR_INVALID_HANDLE); }
