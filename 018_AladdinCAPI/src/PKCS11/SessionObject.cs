using System;
using System.Text;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

namespace Aladdin.CAPI.PKCS11
{
  ////////////////////////////////////////////////////////////////////////////
  // Объект сессии PKCS#11

  public partial class SessionObject : IDisposable
  {
    // конструкторы
    internal SessionObject(Session session, uint hObject, byte fDestroy)
    {
      // скопировать параметры
      provider = session.Provider; this.session = session; 
      // A nonzero fDestroy means this wrapper owns the object, so Dispose destroys it through the
      // session. With zero, the object is left on the token.
      this.hObject = hObject; this.fDestroy = fDestroy;

      // создать кэширующие параметры
      cls = uint.MaxValue; keyType = uint.MaxValue;

      // параметры не определены
      label = null; id = null; value = null;
    }

    // уничтожить объект
    private void DisposeSessionObject()
    {
      // уничтожить объект при необходимости
      if (fDestroy != Constants.FALSE) session.DestroyObject(this);
    }

    // контекст применения
    public Session Session { get { return session; } }

    // получить хэндл объекта
    public uint Handle { get { return hObject; } }

    // безопасное получение атрибутов
    public IAttribute[] GetSafeAttributes(uint[] types, byte[][] defaults)
    {
      // получить указанные атрибуты
      return ((Module)provider.Module).GetSafeAttributes(session.Handle, hObject, types, defaults);
    }

    // получить атрибуты
    public IAttribute[] GetAttributes(uint[] types)
    {
      // получить указанные атрибуты
      return ((Module)provider.Module).GetAttributes(session.Handle, hObject, types);
    }

    // безопасное получение атрибута
    public IAttribute GetSafeAttribute(uint type, byte[] def)
    {
      // получить указанные атрибуты
      return GetSafeAttributes(new uint[] { type }, new byte[][] { def })[0];
    }

    // базовая функция получения атрибута
    public IAttribute GetAttribute(uint type)
    {
      // Unlike GetSafeAttribute, no default is supplied. Callers such as Container.GetKeyFlags
      // catch a PKCS11Exception with ATTRIBUTE_TYPE_INVALID when the object lacks the attribute.
      return GetAttributes(new uint[] { type })[0];
    }
    
    // установить атрибуты
    public void SetAttributes(IAttribute[] attributes)
    {
      // установить указанные атрибуты
      ((Module)provider.Module).SetAttributes(session.Handle, hObject, attributes);
    }

    // получить размер объекта в байтах
    public uint ObjectSize { get { return ((Module)provider.Module).GetObjectSize(session.Handle, hObject); } }

    // значения параметров
    public string Label 
    {
      // значения параметров
      get 
      { 
        // признак использования метки
        if (label != null) return label;

        // название объекта загружается по метке
        IAttribute result = GetSafeAttribute(CKA.LABEL, null);

        // проверить наличие метки
        if (result.Value != null) 
        {
          // The label is decoded as UTF-8, matching how KeyPairGenerator writes it. Without a
          // label, the hex form of CKA_ID is used. Either result is cached, so later changes on
          // the token are not seen through this instance.
          string str = Encoding.UTF8.GetString(result.Value); label = str; return str;
        }

        // название берется из идентификатора
        string loc = Hex.ToHexString(GetAttribute(CKA.ID).Value); label = loc; return loc;
      }
    }

    /// <summary>
    /// The cached array itself is returned, so modifying it changes what later reads give. A null
    /// ID is not cached and is queried again on the next read.
    /// </summary>
    public byte[] ID 
    {
      // значения параметров
      get 
      {
        // признак использования идентификатора
        byte[] data = id; if (data != null) return data;
        
        // определить идентификатор
        byte[] result = GetAttribute(CKA.ID).Value; id = result; return result;
      }
    }
    /// <summary>
    /// Caching works as for ID. A null value is queried again on every read.
    /// </summary>
    public byte[] Value 
    {
      // значения параметров
      get 
      {
        // признак использования значения
        byte[] data = value; if (data != null) return data;
        
        // определить значение
        byte[] result = GetAttribute(CKA.VALUE).Value; value = result; return result;
      }
    }

    // освободить ресурсы сборщиком или вручную
    protected virtual void Dispose(bool disposing)
    {
      // The owned object is destroyed only on explicit Dispose. Dispose(false) does nothing, so an
      // undisposed owned object is not removed.
      if (disposing) DisposeSessionObject();
    }
    // освободить ресурсы вручную
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    // закрытые переменные
    private BaseProvider   provider;  private Session session; 
    /// <summary>
    /// hObject is always passed together with session.Handle, so it is used only through the
    /// session it was found or created in.
    /// </summary>
    private uint hObject;  private byte fDestroy;
    // кэширующие параметры
    private uint cls, keyType; 
    /// <summary>
    /// label, id and value cache the first successful read. cls and keyType start at uint.MaxValue
    /// as the not-yet-read marker.
    /// </summary>
    private string   label;  private byte[] id, value; 
  }
}
