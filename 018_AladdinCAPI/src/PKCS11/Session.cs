using System;
using System.Collections.Generic;
using System.Text;

namespace Aladdin.CAPI.PKCS11
{
  ////////////////////////////////////////////////////////////////////////////
  // Сессия PKCS#11 со смарт-картой

  public class Session : IDisposable
  {
    // конструктор
    public Session(Token token, uint flags)
    {
      // открыть сессию со смарт-картой слота
      this.token = token; provider = token.Provider;

      hSession = ((Module)provider.Module).OpenSession(token.Slot.ID, flags);
    }

    // смарт-карта, провайдер и описатель сессии
    public Token        Token    { get { return token;    } }
    public BaseProvider Provider { get { return provider; } }
    public uint         Handle   { get { return hSession; } }

    // PIN-код смарт-карты
    public string PinCode { get; set; }

    // информация о сессии
    public SessionInfo GetSessionInfo() { return ((Module)provider.Module).GetSessionInfo(hSession); }

    // найти объекты по атрибутам
    public SessionObject[] FindObjects(IAttribute[] attributes)
    {
      uint[] handles = ((Module)provider.Module).FindObjects(hSession, attributes);

      SessionObject[] objects = new SessionObject[handles.Length];
      for (int i = 0; i < handles.Length; i++) objects[i] = new SessionObject(this, handles[i], Constants.FALSE);
      return objects;
    }
    // найти объект по атрибутам (null, если объекта нет)
    public SessionObject FindObject(IAttribute[] attributes)
    {
      SessionObject[] objects = FindObjects(attributes); return (objects.Length > 0) ? objects[0] : null;
    }
    // атрибуты объекта смарт-карты с меткой
    private static IAttribute[] TokenAttributes(string label, IAttribute[] attributes)
    {
      List<IAttribute> list = new List<IAttribute>(attributes ?? new IAttribute[0]);
      list.Add(new Attribute(CKA.TOKEN, Constants.TRUE));
      if (label != null) list.Add(new Attribute(CKA.LABEL, Encoding.UTF8.GetBytes(label)));
      return list.ToArray();
    }
    // найти объекты смарт-карты с меткой
    public SessionObject[] FindTokenObjects(string label, IAttribute[] attributes)
    {
      return FindObjects(TokenAttributes(label, attributes));
    }
    // найти объект смарт-карты с меткой (null, если объекта нет)
    public SessionObject FindTokenObject(string label, IAttribute[] attributes)
    {
      return FindObject(TokenAttributes(label, attributes));
    }
    // создать объект; при fDestroy он удаляется вместе с объектом сессии
    public SessionObject CreateObject(IAttribute[] attributes, byte fDestroy)
    {
      return new SessionObject(this, ((Module)provider.Module).CreateObject(hSession, attributes), fDestroy);
    }
    // создать объект смарт-карты с меткой
    public SessionObject CreateTokenObject(string label, IAttribute[] attributes)
    {
      return CreateObject(TokenAttributes(label, attributes), Constants.FALSE);
    }
    // удалить объект
    public void DestroyObject(SessionObject obj) { ((Module)provider.Module).DestroyObject(hSession, obj.Handle); }

    // сгенерировать пару ключей: открытый и закрытый
    public SessionObject[] GenerateKeyPair(uint algID, byte[] parameters,
      IAttribute[] publicAttributes, IAttribute[] privateAttributes, byte fDestroy)
    {
      uint[] keys = ((Module)provider.Module).GenerateKeyPair(hSession, algID, parameters, publicAttributes, privateAttributes);

      return new SessionObject[] { new SessionObject(this, keys[0], fDestroy), new SessionObject(this, keys[1], fDestroy) };
    }

    // случайные данные
    public void SeedRandom(byte[] data, int dataOff, uint dataLen)
    {
      ((Module)provider.Module).SeedRandom(hSession, data, (uint)dataOff, dataLen);
    }
    public void GenerateRandom(byte[] buf, uint bufOff, uint bufLen)
    {
      ((Module)provider.Module).GenerateRandom(hSession, buf, bufOff, bufLen);
    }

    // закрыть сессию
    protected virtual void Dispose(bool disposing)
    {
      if (disposing && hSession != uint.MaxValue) { ((Module)provider.Module).CloseSession(hSession); hSession = uint.MaxValue; }
    }
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    // закрытые переменные
    private Token token; private BaseProvider provider; private uint hSession;
  }
}
