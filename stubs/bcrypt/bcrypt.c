/* Stand-in for bcrypt.dll and ncrypt.dll (Windows CNG), which can't be had here: the exports
 * that Aladdin.CAPI.CNG's handle layer imports, answering as a machine without the named
 * providers. Opening an algorithm provider returns STATUS_NOT_FOUND, opening a key storage
 * provider NTE_BAD_PROVIDER; since no handle can be had, every other call reports an invalid
 * handle. Nothing is computed, no key is made. */
#include <stddef.h>
#include <stdint.h>

typedef int32_t STATUS;                 /* NTSTATUS and SECURITY_STATUS */
typedef uint32_t ULONG;
typedef uintptr_t NHANDLE;              /* NCRYPT_HANDLE */
typedef void *BHANDLE;                  /* BCRYPT_HANDLE */
typedef const uint16_t *LPCWSTR;

#define STATUS_NOT_FOUND      ((STATUS)0xC0000225)
#define STATUS_INVALID_HANDLE ((STATUS)0xC0000008)
#define NTE_BAD_PROVIDER      ((STATUS)0x80090013)
#define NTE_INVALID_HANDLE    ((STATUS)0x80090026)

/* bcrypt.dll */
STATUS BCryptOpenAlgorithmProvider(BHANDLE *phAlgorithm, LPCWSTR pszAlgId, LPCWSTR pszImplementation, ULONG dwFlags)
{
    if (phAlgorithm) *phAlgorithm = NULL;
    return STATUS_NOT_FOUND;
}
STATUS BCryptCloseAlgorithmProvider(BHANDLE hAlgorithm, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }
STATUS BCryptGetProperty(BHANDLE hObject, LPCWSTR pszProperty, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptSetProperty(BHANDLE hObject, LPCWSTR pszProperty, void *pbInput, ULONG cbInput, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }
STATUS BCryptGenRandom(BHANDLE hAlgorithm, void *pbBuffer, ULONG cbBuffer, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }
STATUS BCryptCreateHash(BHANDLE hAlgorithm, BHANDLE *phHash, void *pbHashObject, ULONG cbHashObject, void *pbSecret, ULONG cbSecret, ULONG dwFlags)
{
    if (phHash) *phHash = NULL;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptHashData(BHANDLE hHash, void *pbInput, ULONG cbInput, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }
STATUS BCryptFinishHash(BHANDLE hHash, void *pbOutput, ULONG cbOutput, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }
STATUS BCryptDestroyHash(BHANDLE hHash) { return STATUS_INVALID_HANDLE; }
STATUS BCryptGenerateSymmetricKey(BHANDLE hAlgorithm, BHANDLE *phKey, void *pbKeyObject, ULONG cbKeyObject, void *pbSecret, ULONG cbSecret, ULONG dwFlags)
{
    if (phKey) *phKey = NULL;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptGenerateKeyPair(BHANDLE hAlgorithm, BHANDLE *phKey, ULONG dwLength, ULONG dwFlags)
{
    if (phKey) *phKey = NULL;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptFinalizeKeyPair(BHANDLE hKey, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }
STATUS BCryptImportKeyPair(BHANDLE hAlgorithm, BHANDLE hImportKey, LPCWSTR pszBlobType, BHANDLE *phKey, void *pbInput, ULONG cbInput, ULONG dwFlags)
{
    if (phKey) *phKey = NULL;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptExportKey(BHANDLE hKey, BHANDLE hExportKey, LPCWSTR pszBlobType, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptDestroyKey(BHANDLE hKey) { return STATUS_INVALID_HANDLE; }
STATUS BCryptEncrypt(BHANDLE hKey, void *pbInput, ULONG cbInput, void *pPaddingInfo, void *pbIV, ULONG cbIV, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptDecrypt(BHANDLE hKey, void *pbInput, ULONG cbInput, void *pPaddingInfo, void *pbIV, ULONG cbIV, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptSignHash(BHANDLE hKey, void *pPaddingInfo, void *pbInput, ULONG cbInput, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return STATUS_INVALID_HANDLE;
}
STATUS BCryptVerifySignature(BHANDLE hKey, void *pPaddingInfo, void *pbHash, ULONG cbHash, void *pbSignature, ULONG cbSignature, ULONG dwFlags) { return STATUS_INVALID_HANDLE; }

/* ncrypt.dll */
STATUS NCryptOpenStorageProvider(NHANDLE *phProvider, LPCWSTR pszProviderName, ULONG dwFlags)
{
    if (phProvider) *phProvider = 0;
    return NTE_BAD_PROVIDER;
}
STATUS NCryptFreeObject(NHANDLE hObject) { return NTE_INVALID_HANDLE; }
STATUS NCryptFreeBuffer(void *pvInput) { return NTE_INVALID_HANDLE; }
STATUS NCryptEnumAlgorithms(NHANDLE hProvider, ULONG dwAlgOperations, ULONG *pdwAlgCount, void **ppAlgList, ULONG dwFlags)
{
    if (pdwAlgCount) *pdwAlgCount = 0;
    if (ppAlgList) *ppAlgList = NULL;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptEnumKeys(NHANDLE hProvider, LPCWSTR pszScope, void **ppKeyName, void **ppEnumState, ULONG dwFlags)
{
    if (ppKeyName) *ppKeyName = NULL;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptCreatePersistedKey(NHANDLE hProvider, NHANDLE *phKey, LPCWSTR pszAlgId, LPCWSTR pszKeyName, ULONG dwLegacyKeySpec, ULONG dwFlags)
{
    if (phKey) *phKey = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptOpenKey(NHANDLE hProvider, NHANDLE *phKey, LPCWSTR pszKeyName, ULONG dwLegacyKeySpec, ULONG dwFlags)
{
    if (phKey) *phKey = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptImportKey(NHANDLE hProvider, NHANDLE hImportKey, LPCWSTR pszBlobType, void *pParameterList, NHANDLE *phKey, void *pbData, ULONG cbData, ULONG dwFlags)
{
    if (phKey) *phKey = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptFinalizeKey(NHANDLE hKey, ULONG dwFlags) { return NTE_INVALID_HANDLE; }
STATUS NCryptDeleteKey(NHANDLE hKey, ULONG dwFlags) { return NTE_INVALID_HANDLE; }
STATUS NCryptExportKey(NHANDLE hKey, NHANDLE hExportKey, LPCWSTR pszBlobType, void *pParameterList, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptGetProperty(NHANDLE hObject, LPCWSTR pszProperty, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptSetProperty(NHANDLE hObject, LPCWSTR pszProperty, void *pbInput, ULONG cbInput, ULONG dwFlags) { return NTE_INVALID_HANDLE; }
STATUS NCryptEncrypt(NHANDLE hKey, void *pbInput, ULONG cbInput, void *pPaddingInfo, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptDecrypt(NHANDLE hKey, void *pbInput, ULONG cbInput, void *pPaddingInfo, void *pbOutput, ULONG cbOutput, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptSignHash(NHANDLE hKey, void *pPaddingInfo, void *pbHashValue, ULONG cbHashValue, void *pbSignature, ULONG cbSignature, ULONG *pcbResult, ULONG dwFlags)
{
    if (pcbResult) *pcbResult = 0;
    return NTE_INVALID_HANDLE;
}
STATUS NCryptVerifySignature(NHANDLE hKey, void *pPaddingInfo, void *pbHashValue, ULONG cbHashValue, void *pbSignature, ULONG cbSignature, ULONG dwFlags) { return NTE_INVALID_HANDLE; }
