using System;
using System.IO;
using System.Security.Cryptography;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.ANSI;
using Aladdin.Logging;


namespace Aladdin.CAPI.ANSI
{
////////////////////////////////////////////////////////
// Алгоритм AES key wrap (обертывание 128-битного ключа
// основанное на расширении алгоритма AESKW AES Key
// Wrap добавлением определенных значений к заголовку).
/////////////////////////////////////////////////////////
public class WrapAESPad : IKeyWrap
{
  // значение по умолчанию
  private static readonly byte[] DefaultIV; 
 
  private static readonly IBlockCipher cipher;
  /// <summary>
  /// One cipher and engine are shared by all instances. Each call takes its own transform from the
  /// engine for the given KEK.
  /// </summary>
  private static readonly IBlockEngine engine;

  static WrapAESPad()
  {
    // указать значение по умолчанию
    DefaultIV = new byte[] { 0xA6, 0x59, 0x59, 0xA6 };

    // создать алгоритм шифрования в режиме ECB
    cipher = new AES(CipherMode.ECB, PaddingMode.None, null);
    engine = cipher.BlockEngine;
  }

  // локальные параметры
  private byte[] iv; private int keySize;

  public WrapAESPad(byte[] iv, int keySize)
  { 
    // сохранить параметры
    this.iv = iv; this.keySize = keySize; 
  }

  /// <summary>
  /// The built-in header prefix is used when none is given.
  /// </summary>
  public WrapAESPad(int keySize) : this(WrapAESPad.DefaultIV, keySize) {}

  public WrapAESPad(byte[] iv) : this(iv, 0) {}

  public WrapAESPad() : this(0) {}

  // свойства
  public int    KeySize   { [Log] get { return keySize == 0 ? 32     : keySize; } }
  /// <summary>
  /// A keySize of 0 allows any AES key length for the KEK.
  /// </summary>
  public int [] KeySizes  { [Log] get { return keySize == 0 ? new int [] { 16, 24, 32 } : new int [] { keySize }; } }

  // зашифровать ключи
  [Log]
  public byte[] EncryptKey(IRand rand, IKey KEK, IKey wrappedKey)
  {
    // проверить наличие ключа
    byte[] CEK = wrappedKey.Value; 
    // A key whose value cannot be read cannot be wrapped.
    if (CEK == null) { throw new UnextractableKeyException(); }
    // информация о заключенном ключе
    int wrappedSize = CEK.Length % 8 == 0 ? CEK.Length 
      : CEK.Length / 8 * 8 + 8;

    // поместить заключаемый ключ в массив фиксированного размера
    byte [] CEK2 = new byte [wrappedSize]; 
    // The tail past the key length stays zero. For example, a 20-byte key becomes 24 bytes with 4
    // zero bytes at the end.
    Array.Copy(CEK, CEK2, CEK.Length);

    // сформировать новое значение заголовка
    byte [] iv = new byte[8]; 
    // Only the first 4 bytes of the configured value are used. DecryptKey compares just these 4
    // bytes, so the value must be at least 4 bytes long.
    Array.Copy(this.iv, 0, iv, 0, 4);

    // установить размер заключаемого ключа в байтах
    iv[7] = (byte)((CEK.Length >>  0) & 0xFF); 
    // The key length is stored high byte first in header bytes 4 to 7 (RFC 5649), and DecryptKey
    // reads it back in the same order. For example, 20 bytes gives 00 00 00 14.
    iv[6] = (byte)((CEK.Length >>  8) & 0xFF); 
    iv[5] = (byte)((CEK.Length >> 16) & 0xFF); 
    iv[4] = (byte)((CEK.Length >> 24) & 0xFF); 

    // A key of 8 bytes or less pads to one block, so header plus key form a single 16-byte block
    // that is encrypted directly in ECB mode. Longer keys go through WrapAES with the built header
    // as its initial value.
    if (CEK2.Length == 8) 
    {
      // зашифровать ключ ECB режиме 
      IBlockTransform encryption = engine.GetEncryption(KEK);
      // зашифровать 16 байт данных
      byte [] wrappedCEK = Tools.ArrayConcat(iv, CEK2);

      // выполнить алгоритм шифрования
      encryption.Transform(wrappedCEK, 0, wrappedCEK, 0);
      // The result is always 16 bytes, which DecryptKey recognises by its length.
      return wrappedCEK;
    }
    else
    {
      // зашифровать ключ обычной схемой KeyWrap
      IKeyWrap wrap = new WrapAES(iv, keySize);

      // обернуть ключ
      return wrap.EncryptKey(rand, KEK, Key.FromBinary(CEK2));
    }
  }
 
  // расшифровать ключи
  [Log]
  public IKey DecryptKey(IKey KEK, byte [] wrappedCEK)
  {
    // проверить данные
    if (wrappedCEK.Length < 16 || wrappedCEK.Length % 8 != 0) 
      throw new System.IO.InvalidDataException();
    
    // подготовить результат
    byte [] iv = new byte [8]; byte [] CEK = new byte [wrappedCEK.Length - 8];

    // размер ключа равен 128 битам
    if (wrappedCEK.Length == 16)
    {
      // расшифровать ключ в ECB режиме
      IBlockTransform decryption = engine.GetDecryption(KEK);

      // подготовить данные
      byte [] decryptedCEK = ((byte [])wrappedCEK.Clone());

      // выолнить алгоритм расшифрования
      decryption.Transform(decryptedCEK, 0, decryptedCEK, 0);

      // считать A и R
      Array.Copy(decryptedCEK, 0, iv , 0, 8); Array.Copy(decryptedCEK, 8, CEK, 0, 8);
    }
    else // размер ключа больше 128 бит
    {
      // расшифровать ключ используя KeyWrap
      CEK = WrapAES.DecryptKey(KEK, wrappedCEK, iv).Value;
    }
    // проверить первые 4 байта
    if (!Tools.ArrayEquals(iv, 0, this.iv, 0, 4))
      throw new System.IO.InvalidDataException();
    
    // получить результат
    int resultSize = iv[7] | iv[6] << 8 | iv[5] << 16 | iv[4] << 24;
   
    // проверить размер результата
    if (CEK.Length < resultSize || resultSize <= CEK.Length - 8)
      throw new InvalidDataException();
    
    // усекаем результат
    Array.Resize(ref CEK, resultSize);

    // вернуть ключ
    return Key.FromBinary(CEK);
  }
}
}
