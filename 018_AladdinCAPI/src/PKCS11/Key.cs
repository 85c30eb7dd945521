using System;
using System.Runtime.ExceptionServices;

namespace Aladdin.CAPI.PKCS11
{
  /// <summary>
  /// Key held as an attribute list in memory. Value is CKA_VALUE captured in the constructor, and
  /// is null when the list lacks it.
  /// </summary>
  public class Key : Aladdin.CAPI.IKey
  {
    // конструктор
    public Key(IAttribute[] attributes) 
    {
      // запомнить атрибуты
      this.attributes = attributes; value = GetAttribute(CKA.VALUE);
    }

    // освободить ресурсы сборщиком мусора или вручную
    protected virtual void Dispose(bool disposing) {}

    // освободить ресурсы вручную
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    // параметры ключа
    public IAttribute[] Attributes { get { return attributes; } }

    // атрибуты ключа
    public byte[] GetAttribute(uint type)
    {
      // параметры ключа
      IAttribute[] attributes = this.attributes;
     
      // для всех атрибутов
      for (int i = 0; i < attributes.Length; i++)
      {
        // определить тип атрибута и его параметры
        IAttribute attribute = attributes[i]; if (attribute.Type == type)
        
          // вернуть результат
          return attribute.Value;
      }

      // атрибут не найден
      return null;
    }

    // получить закодированное значение ключа
    public virtual byte[] Value { get { return value; } }

    // преобразовать в объект сессии
    public virtual SessionObject ToSessionObject(
      Session session, IAttribute[] attributes)
    {
      // скопировать атрибуты объекта
      attributes = Attribute.Join(this.attributes, attributes);

      // проверить корректность атрибутов
      for (int i = 0; i < attributes.Length; i++)
      {
        // проверить корректность атрибута
        if (attributes[i].Value == null) throw new PKCS11Exception(CKR.KEY_UNEXTRACTABLE);
      }

      // создать объект
      return session.CreateObject(attributes, PKCS11.Constants.TRUE);
    }

    // закрытые переменные
    private IAttribute[] attributes; private byte[] value;
  }

  ////////////////////////////////////////////////////////////////////////
  // Ключ, ассоциированный с картой

  public partial class TokenKey : Key
  {
    // конструктор
    public TokenKey(Token token, IAttribute[] attributes, byte fDestroy) : base(attributes)
    {
      // If storing the fields fails, the base key is disposed before the exception leaves the
      // constructor.
      bool success = false; try
      {
        // запомнить параметры
        this.token = token; this.fDestroy = fDestroy; success = true;
      }
      finally { if (!success) base.Dispose(true); }
    }

    // карта ключа
    public Token GetToken() { return token; }

    // преобразовать в объект сессии
    public override SessionObject ToSessionObject(
      Session session, IAttribute[] attributes)
    {
      // создать новый массив атрибутов
      if (attributes == null) attributes = new IAttribute[0];
        
      // скопировать атрибуты в буфер
      IAttribute[] keyAttributes = new IAttribute[] { 

        // объект является токеном
        new Attribute(PKCS11.CKA.TOKEN, PKCS11.Constants.TRUE), 
        // скопировать класс объекта
        new Attribute(PKCS11.CKA.CLASS, GetAttribute(PKCS11.CKA.CLASS)),
        // скопировать идентификатор ключа
        new Attribute(PKCS11.CKA.ID, GetAttribute(PKCS11.CKA.ID)),
      };

      // выполнить поиск объекта сессии по переданным атрибутам
      return session.FindObject(Attribute.Join(keyAttributes, attributes)); 
    }

    // освободить ресурсы сборщиком мусора или вручную
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      // DisposeTokenKey runs first, and the base is released in finally even if it throws. With
      // false, only the base is called.
      if (disposing) try { DisposeTokenKey(); } finally { base.Dispose(true); } 
      else base.Dispose(false);
    }

    // закрытые переменные
    private Token        token; private byte fDestroy;
  }
}
