/*
 * Encrypts and decrypts a password with an RC4 key built through the Windows CryptoAPI from a
 * SHA-1 hash of a caller-supplied SID followed by fixed key bytes. EncryptPassword turns the
 * string into windows-1251 bytes and hands them to EncDecData. DecryptPassword runs the same
 * routine on the ciphertext and decodes the result. The key is rebuilt from scratch on every call,
 * so the same SID always gives the same keystream, and decryption works only with the exact SID
 * bytes used to encrypt.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Aladdin.CAPI;
using Aladdin.Logging;

namespace Aladdin.SecureLogon
{
  public class CSlPasswordEncryption
  {
    private const int PROV_RSA_FULL = 1;
    /// <summary>
    /// Asks for a context with no persisted key container, which is enough because the only key is
    /// derived and dropped within one call.
    /// </summary>
    private const int CRYPT_VERIFYCONTEXT = unchecked((int)0xF0000000);

    private const int CALG_SHA1 = 0x00008004;
    private const int CALG_RC4 = 0x00006801;

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool CryptAcquireContext(
      ref IntPtr hProv,
      string pszContainer,
      string pszProvider,
      int dwProvType,
      int dwFlags
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptCreateHash(
      IntPtr hProv,
      int Algid,
      IntPtr hKey,
      int dwFlags,
      ref IntPtr phHash
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptHashData(
      IntPtr hHash,
      byte[] pbData,
      int dwDataLen,
      int dwFlags
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptDeriveKey(
      IntPtr hProv,
      int Algid,
      IntPtr hBaseData,
      uint dwFlags,
      ref IntPtr phKey
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptEncrypt(
      IntPtr hKey, 
      IntPtr hHash,   
      bool   Final,      
      uint   dwFlags,
      byte[] pbData,
      ref uint pdwDataLen,
      uint   dwBufLen
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptDecrypt(
      IntPtr hKey,
      IntPtr hHash,
      bool Final,
      uint dwFlags,
      byte[] pbData,
      ref uint pdwDataLen
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptDestroyKey(
      IntPtr hKey
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptDestroyHash(
      IntPtr hHash
    );

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool CryptReleaseContext(
      IntPtr hProv,
      int dwFlags
    );

    /// <summary>
    /// The ciphertext is as long as the windows-1251 form of the password, since RC4 is a stream
    /// cipher and adds no padding.
    /// </summary>
    public static byte[] EncryptPassword(byte[] sid, string str_password)
    {
      byte[] password = GetBytes(str_password);

      EncDecData(sid, ref password, true);

      return password;
    }

    /// <summary>
    /// The caller's array is decrypted in place, so encrypted_password holds plaintext bytes after
    /// this call.
    /// </summary>
    public static string DecryptPassword(byte[] sid, byte[] encrypted_password)
    {
      EncDecData(sid, ref encrypted_password, false);

      return GetString(encrypted_password);
    }

    private static byte[] GetBytes(string str)
    {
      Encoding enc = Encoding.Unicode;
      Encoding r5 = Encoding.GetEncoding("windows-1251");

      byte[] passwordEx = enc.GetBytes(str);

      // Characters with no windows-1251 mapping are replaced during conversion. Only passwords
      // made of that code page's characters come back unchanged from DecryptPassword.
      return Encoding.Convert(enc, r5, passwordEx);
    }

    private static String GetString(byte[] bytes)
    {
      Encoding r5 = Encoding.GetEncoding("windows-1251");
      Encoding enc = Encoding.Unicode;

      byte[] passwordEx = Encoding.Convert(r5, enc, bytes);

      return enc.GetString(passwordEx);
    }
    /// <summary>
    /// When enc_dec is true the data is encrypted, otherwise it is decrypted. The result overwrites
    /// data in place, and any CryptoAPI failure raises a CryptographicException carrying the Win32
    /// error.
    /// </summary>
    private static void EncDecData(byte[] sid, ref byte[] data, bool enc_dec)
    {
      IntPtr hProv = IntPtr.Zero;
      IntPtr hHash = IntPtr.Zero;
      IntPtr hKey = IntPtr.Zero;

      try
      {
        byte[] mskey =
        {
          0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
          0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        if (!CryptAcquireContext(
          ref hProv,
          null,
          "Microsoft Enhanced Cryptographic Provider v1.0",
          PROV_RSA_FULL,
          CRYPT_VERIFYCONTEXT
        ))
          throw new CryptographicException(Marshal.GetLastWin32Error());

        if (!CryptCreateHash(hProv, CALG_SHA1, IntPtr.Zero, 0, ref hHash))
          throw new CryptographicException(Marshal.GetLastWin32Error());

        // The SID is hashed before mskey. Changing either input or their order yields a different
        // key and leaves existing ciphertexts unreadable.
        if (!CryptHashData(hHash, sid, sid.Length, 0))
          throw new CryptographicException(Marshal.GetLastWin32Error());

        if (!CryptHashData(hHash, mskey, mskey.Length, 0))
          throw new CryptographicException(Marshal.GetLastWin32Error());

        if (!CryptDeriveKey(hProv, CALG_RC4, hHash, 0, ref hKey))
          throw new CryptographicException(Marshal.GetLastWin32Error());

        if (enc_dec)
        {
          uint DataEncrLenth = (uint)data.Length;
          // Passing the data length as the buffer size is enough because RC4 output never exceeds
          // its input. Final is true because the whole value is processed in one call.
          if (!CryptEncrypt(hKey, IntPtr.Zero, true, 0, data, ref DataEncrLenth, DataEncrLenth))
            throw new CryptographicException(Marshal.GetLastWin32Error());
        }
        else
        {
          uint DataEncrLenth = (uint)data.Length;
          if (!CryptDecrypt(hKey, IntPtr.Zero, true, 0, data, ref DataEncrLenth))
            throw new CryptographicException(Marshal.GetLastWin32Error());
        }
      }
      finally
      {
        // Handles are freed in the order hash, key, provider, with the provider last because the
        // others were created from it. A zero handle means that step was never reached.
        if (hHash != IntPtr.Zero && !CryptDestroyHash(hHash))
          throw new Aladdin.CAPI.CryptographicException(Marshal.GetLastWin32Error());

        if (hKey != IntPtr.Zero && !CryptDestroyKey(hKey))
          throw new Aladdin.CAPI.CryptographicException(Marshal.GetLastWin32Error());

        if (hProv != IntPtr.Zero && !CryptReleaseContext(hProv, 0))
          throw new Aladdin.CAPI.CryptographicException(Marshal.GetLastWin32Error());
      }
    }
  }
}
