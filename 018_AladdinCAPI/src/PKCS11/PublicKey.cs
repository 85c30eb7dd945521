using System;
using System.Runtime.ExceptionServices;

using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.CAPI.PKCS11
{
  ////////////////////////////////////////////////////////////////////////////
  // Открытый ключ, ассоциированный с токеном

  public class PublicKey : Aladdin.CAPI.PublicKey
  {
    // конструктор
    public PublicKey(IKeyFactory keyFactory, Key key) : base(keyFactory)
    {
      // If storing the key fails, Dispose releases the base public key before the exception leaves
      // the constructor.
      bool success = false; try
      {
        // запомнить параметры
        this.key = key; success = true;
      }
      finally { if (!success) Dispose(); }
    }

    // освободить ресурсы объекта
    private void DisposePublicKey() { if (key != null) key.Dispose(); }

    // параметры открытого ключа
    public Key KeyPKCS11 { get { return key; } }

    // освободить ресурсы сборщиком мусора или вручную
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
      // Disposing this object also disposes the wrapped key, so the key passed to the constructor
      // must not be used afterwards. The base is released even if that throws.
      if (disposing) try { DisposePublicKey(); } finally { base.Dispose(); }
    }
    // освободить ресурсы вручную
    public sealed override void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    // закрытые переменные
    private Key key;
  }
}
