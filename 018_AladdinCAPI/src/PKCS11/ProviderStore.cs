namespace Aladdin.CAPI.PKCS11
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using Aladdin.CAPI;

    /// <summary>
    /// Container store for PKCS#11 tokens. Container names have the form \\.\reader\suffix, and the
    /// reader part selects the slot.
    /// </summary>
    public partial class ProviderStore : Aladdin.CAPI.PasswordProviderStore
    {
  // Конструктор / Destructor  
 public ProviderStore(BaseProvider provider, KeyFlags keyFlags, PasswordCache cache) : base(provider, cache)
  {
   // If anything after the base constructor throws, Dispose releases what the base already
   // acquired before the exception propagates.
   bool success = false; try {

   this.keyFlags = keyFlags; success = true; }
   finally { if (!success) Dispose(); }
  }

  // Способ использования ключа
  public override KeyFlags KeyFlags 
  { 
   get { return keyFlags; } 
  }

  // Проверить необходимость входа
  [return: MarshalAs(UnmanagedType.U1)]
  public override bool AuthenticationRequired(Exception e) 
  {
   // Проверить наличие исключения
   if (!typeof(PKCS11Exception).IsAssignableFrom(e.GetType())) return false;

   // Обработать исключение
   switch ((uint)((PKCS11Exception)e).ErrorCode)
   {
   // These two codes mean a login is needed: no user is logged in, or the token refuses writes
   // until one is. Any other PKCS#11 code, and any non-PKCS#11 exception, does not ask for
   // authentication.
   case PKCS11.CKR_USER_NOT_LOGGED_IN      :
   case PKCS11.CKR_TOKEN_WRITE_PROTECTED   : return true;
   }
   return false;
  }

  // Получить уникальный идентификатор
  public override object GetUniqueID(ContainerInfo info) 
  {
   // Получить идентификатор токена
   using (Token token = new Token((Slot)info.Scope)) return token.Info.ID;
  }

  // Разобрать имя контейнера 
  public override ContainerInfo GetContainerInfo(string name)
  {
   // Проверить формат имени
   if (name.StartsWith(@"\\.\") && name.IndexOf('\\', 4) >= 0)
   {
    // Example: "\\.\Reader 0\Key1" gives reader "Reader 0" and suffix "Key1". The suffix may be
    // empty and may contain further backslashes.
    string reader   = name.Substring(4, name.IndexOf('\\', 4) - 4);
    string suffix   = name.Substring(   name.IndexOf('\\', 4) + 1);

    // Определить окружение
    ValueType slotID = ((BaseProvider)Provider).FindSlot(reader);
    // A known reader with no card inserted also ends here, because FindSlot only looks at slots
    // holding a token.
    if (slotID == null) throw new PKCS11Exception((uint)PKCS11.CKR_TOKEN_NOT_PRESENT);

    // Вернуть информацию котейнера
    return new ContainerInfo(this, name, new Slot(this, (uint)slotID), suffix); 
   }
   // Names without the \\.\ prefix, or without a backslash after the reader, are rejected as bad
   // arguments.
   throw new PKCS11Exception((uint)PKCS11.CKR_ARGUMENTS_BAD);
  }

  // Создать ключевой контейнер
  public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)  
  {
   // Creating a container just opens it read-write; there is no separate create step.
   return OpenContainer(info, FileAccess.ReadWrite, authentication); 
  }

  // Открыть ключевой контейнер
  public override Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess mode, Authentication authentication) 
  { 
   // Read mode gets a read-only session; Write and ReadWrite request CKF_RW_SESSION.
   uint mask = (mode == FileAccess.Read) ? 0 : PKCS11.CKF_RW_SESSION;

   // Создать контейнер
   return new Container(info, mask, authentication);  
  }

  // Удалить ключевой контейнер
  public override void DeleteContainer(ContainerInfo info, Authentication authentication) 
  {
   // Удалить ключи и сертификат
   ((Container)OpenContainer(info, FileAccess.ReadWrite, authentication)).Delete();

   // Удалить статические данные
   base.DeleteContainer(info, authentication);
  }

  // Выполнить вход на токен
  public void Authenticate(Token token, PasswordCallback callback)
  {
   // Задать информацию контейнера
   ContainerInfo info = new ContainerInfo(this, token.Reader.Name, token.Reader, string.Empty);

   // Задать функцию
   PasswordFunction function = new PasswordFunction(token.SetPassword);

   // Выполнить вход на объект
   ProbePassword(info, callback, function, false);
  }

  // Способ использования ключа
  private KeyFlags keyFlags;
    }
}
