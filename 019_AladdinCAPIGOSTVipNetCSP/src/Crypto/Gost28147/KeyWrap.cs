using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
  ///////////////////////////////////////////////////////////////////////////
  // Процедура экспорта ключа по ГОСТ 28147.

  public class KeyWrap : IKeyWrap
  {
    /// <summary>
    /// Keys are 32 bytes and the UKM passed to the export is 8 bytes.
    /// </summary>
    private const int m_cKeySize = 32; private const int m_cUkmSize = 8;

    /// <summary>
    /// The context comes from the caller and is never released by this class.
    /// </summary>
    private Aladdin.CAPI.CSP.ContextHandle m_hContext; private string m_SboxOid;

    /////////////////////////////////////////////////////////////////////////
    // Конструкторы и деструктор

    internal KeyWrap(Aladdin.CAPI.CSP.ContextHandle hContext, 
      string sboxOid)
    {     
      m_hContext = hContext; m_SboxOid = sboxOid;
    }

    /// <summary>
    /// Only the context of the provider's handle is kept, not the provider itself.
    /// </summary>
    public KeyWrap(Aladdin.CAPI.CSP.Provider provider, string sboxOid)
    {
      m_hContext = provider.Handle.Context; m_SboxOid = sboxOid;
    }

    /////////////////////////////////////////////////////////////////////////
    // Параметры алгоритма

    public int KeySize { get { return m_cKeySize; } }
    
    /// <summary>
    /// Only one key size is supported, so the array always holds 32.
    /// </summary>
    public int[] KeySizes { get { return new int[] { KeySize }; } }


    /////////////////////////////////////////////////////////////////////////
    // Преобразование ключа в хэндл

    private Aladdin.CAPI.CSP.KeyHandle KeyToHandle(IKey key) 
    {
      // создаем алгоритм шифрования
      IBlockCipher blockCipher = new BlockEngine(m_hContext);

      // преобразуем ключ в хэндл 
      if (typeof(Aladdin.CAPI.CSP.SessionKey) == key.GetType())
        return ((Aladdin.CAPI.CSP.SessionKey)key).Duplicate();

      // получаем дескриптор ключа из контекста алгоритма шифрования
      return ((BlockEngine)blockCipher).ConstructKey(key.Value);
    }
    /////////////////////////////////////////////////////////////////////////
    // Экспорт и импорт ключей

    public byte[] EncryptKey(IRand rand, IKey key, IKey CEK)          
    {
      // генерируем случайную последовательность 
      byte[] UKM = new byte[m_cUkmSize]; Generate(rand, ref UKM);

      // преобразуем ключи для экспорта
      Aladdin.CAPI.CSP.KeyHandle hKEK = KeyToHandle(key);

      // экспортируем ключ
      try     { Aladdin.CAPI.CSP.KeyHandle hCEK = KeyToHandle(CEK);

        // The content key handle is destroyed before the key-encryption key handle, the reverse of
        // their creation order, and both are released even when the export throws.
        try   { return KeyEncryptor.EncryptKey(
 AlgId, m_SboxOid, UKM, hKEK, hCEK); }
  
        finally { hCEK.Destroy(); }
      }
      finally   { hKEK.Destroy(); }
    } 

    /// <summary>
    /// The unwrapped key value is read out of the provider handle before that handle is destroyed,
    /// so the returned key does not depend on the handle.
    /// </summary>
    public IKey DecryptKey(IKey key, byte[] wrappedCEK)
    {
      // Assigned in both branches; a SessionKey is duplicated so that destroying hKEK leaves the
      // caller's key usable.
      Aladdin.CAPI.CSP.KeyHandle hKEK; 

      // проверяем тип параметра
      if (typeof(Aladdin.CAPI.CSP.SessionKey) == key.GetType()) 
      {
        // преобразуем ключ в хэндл 
        hKEK = ((Aladdin.CAPI.CSP.SessionKey)key).Duplicate();
      }
      else {
        // получаем дескриптор ключа из контекста алгоритма шифрования
        IBlockCipher blockCipher = new BlockEngine(m_hContext); hKEK = ((BlockEngine)blockCipher).ConstructKey(key.Value);
      }
      // импортируем ключ
      try   { Aladdin.CAPI.CSP.KeyHandle hCEK = 
        KeyEncryptor.DecryptKey(m_hContext, AlgId, m_SboxOid, hKEK, wrappedCEK);

        // извлекаем значение ключа
        try { IBlockCipher blockCipher = new BlockEngine(m_hContext); return ((BlockEngine)blockCipher).GetKey(hCEK); }

        finally { hCEK.Destroy(); }
      }
      finally   { hKEK.Destroy(); }
    }

    /////////////////////////////////////////////////////////////////////////
    // Идентификатор алгоритма экспорта ключа

    protected virtual uint AlgId { get { return 26144u; } } 
    /////////////////////////////////////////////////////////////////////////
    // Генерация случайной последовательности

    protected virtual void Generate(IRand rand, ref byte[] ukm) 
    { 
      // заполняем буфер случайными данными
      using (System.Security.Cryptography.RandomNumberGenerator generator = 
        System.Security.Cryptography.RandomNumberGenerator.Create())
      {
        // Fills the whole UKM buffer, whose length of 8 bytes is fixed by the caller through
        // m_cUkmSize.
        generator.GetBytes(ukm);
      }
    }
  }
}
