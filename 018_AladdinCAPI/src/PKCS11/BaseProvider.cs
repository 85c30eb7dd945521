namespace Aladdin.CAPI.PKCS11
{
    using System;
    using Aladdin.CAPI;
    using Aladdin.CAPI.SCard.PKCS11;
    using System.Runtime.InteropServices;
    using Aladdin.ASN1.ISO;

    /// <summary>
    /// Base for PKCS#11 providers. It owns the module and the single container store, finds tokens
    /// by mechanism and slots by reader name, and builds PKCS#11 key templates from generic keys.
    /// </summary>
    public abstract partial class BaseProvider : IProvider
    {
  // Ключи провайдера
  public abstract string[] Keys { get; }

  // Создать / Закрыть ресурсы провайдера 
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) { if (disposing) Delete(); }

  // Закрыть ресурсы провайдера
  public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

  // Удалить ресурсы провайдера
  private void Delete()
  {
   // Удалить выделенные ресурсы
   if (store  != null) store .Dispose(); 
   // The store is disposed before the module, because its slots reach the module through this
   // provider.
   if (module != null) module.Dispose(); 
  }

  // Создать ключевую пару
  public abstract IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory);

  // Создать алгоритм шифрования
  public abstract IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params object[] context);

  // Модуль библиотеки
  internal JcModule Module { get { return module; } }

  // Атрибуты открытого ключа
  protected abstract IAttribute[] PublicKeyAttributes (IPublicKey publicKey);

  // Атрибуты закрытого ключа
  protected abstract IAttribute[] PrivateKeyAttributes(IPrivateKey privateKey);

  // Создать открытый ключ
  public abstract PublicKey ConvertPublicKey(SessionObject obj, [MarshalAs(UnmanagedType.U1)] bool temporary);

  // Создать закрытый ключ
  public abstract PrivateKey ConvertPrivateKey(SessionObject obj, [MarshalAs(UnmanagedType.U1)] bool temporary, Container container);

  // Информация о провайдере
  public virtual uint   GetVersion() { throw new NotSupportedException(); }

  // Провайдер криптографических операций
  public virtual IFactory Factory { get { return factory; } }
  // Имя CSP-провайдера
  public virtual string     Name { get { return module.Path; } }

  // Генератор случайных чисел
  public virtual IRand GetRand(RandType type)
  {
   // Перечислить считыватели
   uint[] allReaders = module.GetSlotList(true);

   // Вернуть генератор случайных чисел
   IRand[] rands = new IRand[allReaders.Length]; for (int i = 0; i < allReaders.Length; i++)
   {
    // One token is opened per slot holding a card, so the combined generator spans all inserted
    // cards. With no cards, Rands receives an empty array.
    rands[i] = new Token(new Slot(store, allReaders[i])).Rand;
   }
   return new Rands(rands);
  }

  // Список хранилищ контейнеров
  public virtual Aladdin.CAPI.ProviderStore[] GetStores(IScope scope) 
  	{ Aladdin.CAPI.ProviderStore[] v = new Aladdin.CAPI.ProviderStore[1]; v[0] = store; return v; }

  // Получить хранилище ключей
  public virtual Aladdin.CAPI.ProviderStore GetStore(string name) { return store; }

  // Найти токен по типу 
  public Token FindToken(uint algID)
  {
   // Перечислить доступные слоты
   uint[] slots = module.GetSlotList(true);

   // Проверить каждый считыватель
   for (int i = 0; i < slots.Length; i++)
   {
    // Получить доступные алгоритмы
    uint[] algs = module.GetAlgorithmList(slots[i]);

    // Проверить наличие алгоритма
    for (int j = 0; j < algs.Length; j++)
     if (algs[j] == algID) return new Token(new Slot(store, slots[i]));
   }
   // Null when no inserted token lists the mechanism. Otherwise the first matching slot in list
   // order wins.
   return null;
  }

  // Найти слот по имени считывателя
  public ValueType FindSlot(string reader)
  {
   // uint.MaxValue marks that no slot with the requested name has been seen yet.
   uint    first = uint.MaxValue;

   // Перечислить доступные слоты
   uint[] slots = module.GetSlotList(true);

   // Проверить каждый считыватель
   for (int i = 0; i < slots.Length; i++)
   {
    // Only slots with a token present are examined, so an empty reader never matches.
    SlotInfo info = module.GetSlotInfo(slots[i]);
 
    // Проверить имя слота
    if (info.SlotDescription == reader) 
    {
	   // Определить информацию слота
	   TokenInfo tokenInfo = module.GetTokenInfo(slots[i]); TokenID id = tokenInfo.ID;

	   // Проверить принадлежность такену JaCarta GOST 2
    	   if (id.Model.StartsWith("JaCarta GOST 2")) return slots[i];

	   // Запомнить первый доступный слот
	   if (first == uint.MaxValue) first = slots[i];
    }
   }
   // Among slots whose description equals the reader name, one whose token model starts with the
   // checked prefix is returned immediately; otherwise the first such slot is used. The result is
   // boxed as ValueType so that null can mean not found.
   return (first != uint.MaxValue) ? (ValueType)first : null;
  }

  // Сгенерировать случайные данные
  public virtual byte[] GenerateSeed(Token token) { return null; }

  // Получить фабрику ключей
  protected Aladdin.CAPI.GOST.NortaVio.GOSTR3410.KeyFactory GetKeyFactory(AlgorithmIdentifier parameters) { return null; }

  // Создать секретный ключ
  public Key ConvertSecretKey(IKey key)
  {
   // Проверить тип ключа 
   if (typeof(Key).IsAssignableFrom(key.GetType())) return (Key)key; if (key.Value == null) throw new PKCS11Exception(PKCS11.CKR_KEY_UNEXTRACTABLE);

   // Задать атрибуты ключа
   IAttribute[] attributes = new IAttribute[6];

   // Template for importing a raw value as a generic secret usable for encryption, decryption and
   // signing (MAC). Keys already on a token are returned unchanged. Keys without a value fail with
   // CKR_KEY_UNEXTRACTABLE.
   attributes[0] = new Attribute(PKCS11.CKA_CLASS    , PKCS11.CKO_SECRET_KEY);
   attributes[1] = new Attribute(PKCS11.CKA_KEY_TYPE , PKCS11.CKK_GENERIC_SECRET);
   attributes[2] = new Attribute(PKCS11.CKA_VALUE    , key.Value);
   attributes[3] = new Attribute(PKCS11.CKA_ENCRYPT  , true );
   attributes[4] = new Attribute(PKCS11.CKA_DECRYPT  , true );
   attributes[5] = new Attribute(PKCS11.CKA_SIGN     , true );

   // Вернуть объект ключа
   return new Key(attributes);  
  }

  // Создать секретный ключ
  public virtual Key ConvertSecretKey(SessionObject obj, [MarshalAs(UnmanagedType.U1)] bool temporary)
  {
   // Задать атрибуты для разбора ключа
   IAttribute[] attributes = { new Attribute(PKCS11.CKA_KEY_TYPE, PKCS11.CKK_GENERIC_SECRET) };
   // Only CKA_VALUE is read back from the object, and the key type is fixed to generic secret.
   uint [] attrTypes = new uint[] { PKCS11.CKA_VALUE };

   // Разобрать параметры ключа
   return obj.ToKey(attrTypes, null, attributes, (byte)(temporary ? 1 : 0));  
  }

  // Создать открытый ключ
  public Key ConvertPublicKey(IPublicKey publicKey)
  {
   // Проверить тип ключа 
   if (typeof(PublicKey).IsAssignableFrom(publicKey.GetType())) return ((PublicKey)publicKey).KeyPKCS11;

   // Задать атрибуты для создания объекта 
   IAttribute[] fixedParameters = PublicKeyAttributes(publicKey); 
	
   // Задать дополнительные атрибуты 
   IAttribute[] attributes = new IAttribute[2 + fixedParameters.Length];

   // Class and verify flag occupy indices 0 and 1, and the algorithm attributes follow from index
   // 2. A key already of type PublicKey reuses its PKCS#11 key with no template.
   attributes[0] = new Attribute(PKCS11.CKA_CLASS  , PKCS11.CKO_PUBLIC_KEY);
   attributes[1] = new Attribute(PKCS11.CKA_VERIFY , true);

   // Задать дополнительные параметры
   for (int i = 0; i < fixedParameters.Length; i++) attributes[2+i] = fixedParameters[i];

   // Создать объект ключа
   return new Key(attributes);
  }

  // Создать закрытый ключ
  public Key ConvertPrivateKey(IPrivateKey privateKey)
  {
    // Проверить тип ключа 
   if (typeof(PrivateKey).IsAssignableFrom(privateKey.GetType())) return ((PrivateKey)privateKey).KeyPKCS11;
   // Задать атрибуты для создания объекта 
   IAttribute[] fixedParameters = PrivateKeyAttributes(privateKey); 
	
   // Задать дополнительные атрибуты 
   IAttribute[] attributes = new IAttribute[2 + fixedParameters.Length];

   // Same layout as for public keys, but marked as a private key usable for key derivation.
   attributes[0] = new Attribute(PKCS11.CKA_CLASS    , PKCS11.CKO_PRIVATE_KEY);
   attributes[1] = new Attribute(PKCS11.CKA_DERIVE   , true);

   // Задать дополнительные параметры
   for (int i = 0; i < fixedParameters.Length; i++) attributes[2+i] = fixedParameters[i];
 
   // Вернуть объект ключа
   return new Key(attributes);
  }

  // Провайдер криптографических операций
  private IFactory  factory;

  // Модуль библиотеки
  private JcModule   module;

  // Список хранилищ контейнеров
  private ProviderStore store;
    }
}
