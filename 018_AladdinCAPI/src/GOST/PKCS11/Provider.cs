namespace Aladdin.CAPI.GOST.PKCS11
{
    using System;
    using Aladdin.CAPI.PKCS11;
    using Aladdin.ASN1.ISO;
    using Aladdin.ASN1.GOST.NortaVio;
    using Aladdin.ASN1;

    /// <summary>
    /// GOST provider over PKCS#11. It maps an algorithm OID and the requested interface to an
    /// implementation running on a token that supports the needed mechanism.
    /// </summary>
    public class Provider : Aladdin.CAPI.PKCS11.BaseProvider
    {
  // Конструктор
  public Provider(IFactory factory, string path, PasswordCallback callback) : base(factory, Cache)
  {
   // If setup after base construction fails, Dispose(true) frees the module and store before the
   // exception propagates.
   bool success = false; try { 

   // Установить функцию обратного вызова
   this.callback = callback; success = true; }

   finally { if (!success) Dispose(true); }
  }

  // Имя провайдера
  public override string Name { get { return "Aladdin GOST PKCS11 Cryptographic Provider";  } } 

  // Ключи провайдера
  public override string[] Keys { get { return new string[] { "1.2.643.2.2.19" }; } }
  

  // Создать ключевую пару
  public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
  {
   // Both accepted key OIDs use the same key-pair mechanism and differ only in how parameters
   // decode into curve and hash OIDs. Null means the OID is unsupported or no inserted token
   // offers the mechanism.
   Aladdin.CAPI.GOST.GOSTR3410.INamedParameters gostParameters;

   // Проверить алгоритм формирования ключа
   if (keyFactory.Oid == "1.2.643.2.2.19") { Token token = FindToken(PKCS11.CKM_GOSTR3410_KEY_PAIR_GEN); if (token == null) return null;

    // Определить формат спецификации ключей
    gostParameters = new Aladdin.CAPI.GOST.NortaVio.GOSTR3410.KeyFactory(keyFactory.Parameters.Encodable);
    
    return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.KeyPairGenerator(token, gostParameters.CurveOID, gostParameters.HashOID, callback);
   }
   // Проверить ГОСТ Р 34.10-2012
   if (keyFactory.Oid == "1.2.643.7.1.1.1.1") { Token token = FindToken(PKCS11.CKM_GOSTR3410_KEY_PAIR_GEN); if (token == null) return null;

    // Определить формат спецификации ключей
    gostParameters = new Aladdin.CAPI.GOST.NortaVio.GOSTR3410.KeyFactory_12_256(keyFactory.Parameters.Encodable);
    
    return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.KeyPairGenerator(token, gostParameters.CurveOID, gostParameters.HashOID, callback);
   }
   return null;
  }
  
  // Создать алгоритм шифрования
  public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params object[] context)
  {
   // If context[0] is present, it must be a PKCS#11 PrivateKey. Every algorithm below then runs on
   // that key's token instead of a token found by mechanism, and mechanism support is not checked.
   // For hashes and HMACs, parameters that are not an OID fall back to a fixed default parameter
   // set.
   Aladdin.CAPI.PKCS11.TokenKey tokenKey = null; string oid = parameters.Algorithm.Value;

   // Проверить наличие ключа
   if (context.Length > 0) tokenKey = (context[0] as Aladdin.CAPI.PKCS11.PrivateKey).KeyPKCS11 as TokenKey;

   // Проверить хэширование
   if (type == typeof(IHash)) {
    
    // Проверить ГОСТ Р 34.11-94
    if (parameters.Algorithm.Value == "1.2.643.2.2.9") {

     // Определить модуль хэширования
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3411); if (token == null) return null;

     // Определить параметры хэширования
     oid = (parameters.Parameters.Tag == Tag.ObjectIdentifier) ? new ObjectIdentifier(parameters.Parameters).Value : "1.2.643.2.2.30.1";

     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3411.Hash(token, oid);
    }
    // Проверить ГОСТ Р 34.11-2012 (256)
    if (parameters.Algorithm.Value == "1.2.643.7.1.1.2.2") {

     // Определить модуль хэширования
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3411_12_256); if (token == null) return null;

     // Определить параметры хэширования
     oid = (parameters.Parameters.Tag == Tag.ObjectIdentifier) ? new ObjectIdentifier(parameters.Parameters).Value : "1.2.643.2.2.30.1";

     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3411.Hash_34_11_2012_256(token, oid);
    }
   }
   // Проверить имитавку
   if (type == typeof(IMac)) {
    
    // Проверить HMAC ГОСТ Р 34.11-94
    if (parameters.Algorithm.Value == "1.2.643.2.2.10") {

     // Определить модуль имитации
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3411_HMAC); if (token == null) return null;

     // Определить параметры имитации
     oid = (parameters.Parameters.Tag == Tag.ObjectIdentifier) ? new ObjectIdentifier(parameters.Parameters).Value : "1.2.643.2.2.30.1";
 
     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3411.Mac(token, oid);
    }
    // Проверить ГОСТ 28147-89
    if (parameters.Algorithm.Value == "1.2.643.2.2.22") { 

     // Определить модуль имитации
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_MAC); if (token == null) return null;

     // Определить параметры шифрования
     CipherParameters gostParameters = new CipherParameters(parameters.Parameters); oid = gostParameters.ParamSet.Value;
 
     // Создать алгоритм шифрования
     return new Aladdin.CAPI.GOST.PKCS11.GOST28147.Imito(token, oid, gostParameters.IV.Value);
    }
    // Проверить HMAC ГОСТ Р 34.11-2012 (256)
    if (parameters.Algorithm.Value == "1.2.643.7.1.1.4.1") {

     // Определить модуль имитации
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3411_12_256_HMAC); if (token == null) return null;

     // Определить параметры имитации
     oid = (parameters.Parameters.Tag == Tag.ObjectIdentifier) ? new ObjectIdentifier(parameters.Parameters).Value : "1.2.643.2.2.30.1";
 
     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3411.Mac_34_11_2012_256(token, oid);
    }
   }
   // Проверить блочное шифрование
   if (type == typeof(ICipher)) {
    
    // Проверить ГОСТ 28147-89
    if (parameters.Algorithm.Value == "1.2.643.2.2.21") { 

     // Определить модуль шифрования
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147); if (token == null) return null; 

     // Определить параметры шифрования
     CipherParameters gostParameters = new CipherParameters(parameters.Parameters); oid = gostParameters.ParamSet.Value;
 
     // Создать алгоритм шифрования
     return new Aladdin.CAPI.GOST.PKCS11.GOST28147.BlockCipher(token, oid, gostParameters.IV.Value);
    }
   }
   // Проверить шифрование ключа
   if (type == typeof(IKeyWrap)) {
    
    // Проверить ГОСТ 28147-89
    if (parameters.Algorithm.Value == "1.2.643.2.2.13.0") { 

     // Определить модуль шифрования
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_KEY_WRAP); if (token == null) return null;

     // Определить параметры шифрования
     KeyWrapParameters gostParameters = new KeyWrapParameters(parameters.Parameters); oid = gostParameters.ParamSet.Value;
 
     // Создать алгоритм шифрования
     return new Aladdin.CAPI.GOST.PKCS11.GOST28147.KeyWrap(token, oid, gostParameters.Ukm.Value);
    }
    // Проверить диверсификацию ключа
    if (parameters.Algorithm.Value == "1.2.643.2.2.13.1") {

     // Определить модуль шифрования
     Token rngToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_ECB   ); if (rngToken == null) return null;
     // Three roles are resolved separately: random generation (ECB), MAC and the key cipher. With
     // a private key all three are the same token; otherwise each may be a different card, and any
     // missing mechanism yields null.
     Token simToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_MAC   ); if (simToken == null) return null;
     Token pdkToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147       ); if (pdkToken == null) return null;

     // Определить параметры шифрования
     KeyWrapParameters gostParameters = new KeyWrapParameters(parameters.Parameters); oid = gostParameters.ParamSet.Value;
 
     // Создать алгоритм шифрования
     return new Aladdin.CAPI.GOST.PKCS11.GOST28147.KeyDiversifyWrap(rngToken, simToken, pdkToken, oid, gostParameters.Ukm.Value);
    }
   }
   // Проверить вычисление подписи по хэш-значению
   if (type == typeof(ISignHash)) {

    // Проверить ГОСТ Р 34.10-20001
    if (parameters.Algorithm.Value == "1.2.643.2.2.19") { 
 
     // Определить модуль подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410); if (token == null) return null;
  
     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.SignHash(token);
    }
    // Проверить ГОСТ Р 34.10-2012-256
    if (parameters.Algorithm.Value == "1.2.643.7.1.1.3.2") { 
 
     // Определить модуль подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410); if (token == null) return null;
  
     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.SignHash_2012_256(token);
    }
   }
   // Проверить проверку подписи по хэш-значению
   if (type == typeof(IVerifyHash)) {

    // Проверить ГОСТ Р 34.10-20001
    if (parameters.Algorithm.Value == "1.2.643.2.2.19") { 
 
     // Определить модуль проверки подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410); if (token == null) return null;
  
     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.VerifyHash(token);
    }
    // Проверить ГОСТ Р 34.10-2012-256
    if (parameters.Algorithm.Value == "1.2.643.7.1.1.3.2") { 
 
     // Определить модуль проверки подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410); if (token == null) return null;
  
     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.VerifyHash_2012_256(token);
    }
   }
   // Проверить вычисление подписи
   if (type == typeof(ISignData)) {
    
    // Проверить ГОСТ Р 34.102001
    if (parameters.Algorithm.Value == "1.2.643.2.2.3") { 
 
     // Определить модуль подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410_WITH_GOSTR3411); if (token == null) return null;

     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.SignData(token);
    }
    // Проверить ГОСТ Р 34.10-2012-256
    if (parameters.Algorithm.Value == "1.2.643.7.1.1.3.2") { 
 
     // Определить модуль подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410_WITH_GOSTR3411_12_256); if (token == null) return null;

     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.SignData_2012_256(token);
    }
   }
   // Проверить проверку подписи
   if (type == typeof(IVerifyData)) {
    
    // Проверить ГОСТ Р 34.102001
    if (parameters.Algorithm.Value == "1.2.643.2.2.3") { 
 
     // Определить модуль подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410_WITH_GOSTR3411); if (token == null) return null;

     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.VerifyData(token);
    }
    // Проверить ГОСТ Р 34.10-2012-256
    if (parameters.Algorithm.Value == "1.2.643.7.1.1.3.2") { 
 
     // Определить модуль подписи
     Token token = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410_WITH_GOSTR3411_12_256); if (token == null) return null;

     // Создать алгоритм
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.VerifyData_2012_256(token);
    }
   }
   // Проверить соглашение о ключах
   if (type == typeof(IKeyTransmit)) 

   // Проверить ГОСТ Р 34.10-2001
   if (parameters.Algorithm.Value == "1.2.643.2.2.19") { 
 
    // Определить модули соглашения
    Token kegToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOSTR3410_KEY_PAIR_GEN); if (kegToken == null) return null;
    // Reached only for IKeyTransmit with the 2001 key OID, because the type check above has no
    // braces and governs this whole OID check. A fourth token, for key pair generation, is needed
    // besides the random, MAC and cipher ones.
    Token rngToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_ECB       ); if (rngToken == null) return null;
    Token simToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_MAC       ); if (simToken == null) return null;
    // KeyTransmit always gets the fixed parameter set OID below, whatever the parameters carry.
    Token pdkToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147           ); if (pdkToken == null) return null;

    // Создать алгоритм соглашения
    return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.KeyTransmit(Factory, kegToken, rngToken, simToken, 
                                                              pdkToken, "1.2.643.2.2.31.1", callback);
   }

   // Проверить проверку ключа
   if (type == typeof(IKeyRecieve  )) {
    
    // Проверить ГОСТ Р 34.10-2001
    if (parameters.Algorithm.Value == "1.2.643.2.2.19") { 
 
     // Определить модуль проверки
     Token rngToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_ECB       ); if (rngToken == null) return null;
     // Receiving needs no key pair generation, only the random, MAC and cipher mechanisms.
     Token simToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147_MAC       ); if (simToken == null) return null;
     Token pdkToken = (tokenKey != null) ? tokenKey.GetToken() : FindToken(PKCS11.CKM_GOST28147           ); if (pdkToken == null) return null;
 
     // Создать алгоритм проверки
     return new Aladdin.CAPI.GOST.PKCS11.GOSTR3410.KeyRecieve(rngToken, simToken, pdkToken);
    }
   }
   // Null for any type and OID pair not handled above, including a known interface with an unknown
   // OID.
   return null;
  }

  // Атрибуты открытого ключа
  protected override IAttribute[] PublicKeyAttributes(IPublicKey publicKey)
  {
   // The key must be a GOST R 34.10 public key, and its factory parameters must implement
   // INamedParameters; otherwise the casts throw InvalidCastException.
   Aladdin.CAPI.GOST.GOSTR3410.IPublicKey gostPublicKey = (Aladdin.CAPI.GOST.GOSTR3410.IPublicKey)publicKey; 

   // Создать список атрибутов
   IAttribute[] attributes = new IAttribute[4];

   // Определить формат спецификации ключей
   Aladdin.CAPI.GOST.GOSTR3410.INamedParameters gostParameters = (Aladdin.CAPI.GOST.GOSTR3410.INamedParameters)publicKey.KeyFactory.Parameters;

   // Закодировать параметры формирования ключа
   byte[] curve = new ObjectIdentifier(gostParameters.CurveOID).Encoded;
   // Curve and hash parameter sets are stored as DER-encoded OIDs, which is the form the PKCS#11
   // GOST parameter attributes hold.
   byte[] hash  = new ObjectIdentifier(gostParameters.HashOID ).Encoded;

   // Перекодировать ключ из BE в LE 
   byte[] qx = gostPublicKey.QX.ToByteArrayU(); Array.Reverse(qx);
   // Coordinates are big-endian numbers, and the token value is little-endian, so the bytes are
   // reversed. Example: X = 0x0102 becomes bytes 02 01.
   byte[] qy = gostPublicKey.QY.ToByteArrayU(); Array.Reverse(qy);

   // Поместить значение ключа в буфер 
   byte[] point = new byte[64]; 
 
   // Задать значение ключа
   Array.Copy(qx, 0, point, 0, qx.Length);
   // The point is X then Y, each in its own 32-byte half at offsets 0 and 32. A shorter coordinate
   // keeps zeros at its high-order end. A Y longer than 32 bytes makes Array.Copy throw.
   Array.Copy(qy, 0, point, 32, qy.Length);

   // Создать дополнительные параметры открытого ключа 
   attributes[0] = new Aladdin.CAPI.PKCS11.Attribute(PKCS11.CKA_KEY_TYPE      , PKCS11.CKK_GOSTR3410); // Атрибуты ключа ГОСТ Р 34.10
   attributes[1] = new Aladdin.CAPI.PKCS11.Attribute(PKCS11.CKA_GOSTR3410_PARAMS , curve);            // Параметры формирования ключа
   attributes[2] = new Aladdin.CAPI.PKCS11.Attribute(PKCS11.CKA_GOSTR3411_PARAMS , hash );            // Параметры хэширования
   attributes[3] = new Aladdin.CAPI.PKCS11.Attribute(PKCS11.CKA_VALUE     , point);                   // Значение открытого ключа

   // The caller prepends the class and verify-flag attributes.
   return attributes;
  }

  // Создать открытый ключ
  public override Aladdin.CAPI.PKCS11.PublicKey ConvertPublicKey(SessionObject obj, [System.Runtime.InteropServices.MarshalAs(
System.Runtime.InteropServices.UnmanagedType.U1)] bool temporary)
  {
   // Проверить тип ключа
   if (obj.KeyType != PKCS11.CKK_GOSTR3410) throw new PKCS11Exception((uint)PKCS11.CKR_KEY_TYPE_INCONSISTENT);

   // Разобрать параметры ключа
   PubKeyAttrs pubKeyAttrs = new PubKeyAttrs(); 
   // The key type is checked before any attributes are read, and only the attribute types listed
   // by PubKeyAttrs are fetched.
   Aladdin.CAPI.PKCS11.Key key = obj.ToKey(pubKeyAttrs.AttrTypes, pubKeyAttrs.GetPubKeyAttrs(obj), null,
(byte)(temporary ? 1 : 0));
  
   // Закодировать параметры формирования ключа
   string gostCurve        = new ObjectIdentifier(Encodable.Decode(key.GetAttribute(PKCS11.CKA_GOSTR3410_PARAMS))).Value;
   // The decoded curve and hash OIDs select the key factory attached to the returned key.
   string gostHash         = new ObjectIdentifier(Encodable.Decode(key.GetAttribute(PKCS11.CKA_GOSTR3411_PARAMS))).Value;

   // Вернуть открытый ключ
   return new GOSTR3410.PublicKey(KeyParamFactory.GetKeyFactory(gostCurve, gostHash), key);
  }

  // Атрибуты закрытого ключа
  protected override IAttribute[] PrivateKeyAttributes(IPrivateKey privateKey)
  {
   // Создать список атрибутов
   IAttribute[] attributes = new IAttribute[0]; 

   // No algorithm-specific attributes are added here. The template holds only the class and derive
   // flag set by the base.
   return attributes;
  }  

  // Создать закрытый ключ
  public override Aladdin.CAPI.PKCS11.PrivateKey ConvertPrivateKey(SessionObject obj, [System.Runtime.InteropServices.MarshalAs(
System.Runtime.InteropServices.UnmanagedType.U1)] bool temporary, Container container)
  {
   // Проверить тип ключа
   if (obj.KeyType != PKCS11.CKK_GOSTR3410) throw new PKCS11Exception(PKCS11.CKR_KEY_TYPE_INCONSISTENT);

   // Разобрать параметры ключа
   PrivKeyAttrs privKeyAttrs = new PrivKeyAttrs(); 
   Aladdin.CAPI.PKCS11.Key key = obj.ToKey(privKeyAttrs.AttrTypes, privKeyAttrs.GetPrivKeyAttrs(obj), null,
(byte)(temporary ? 1 : 0));
  
   // Закодировать параметры формирования ключа
   string oidCurve        = new ObjectIdentifier(Encodable.Decode(key.GetAttribute(PKCS11.CKA_GOSTR3410_PARAMS))).Value;
   // The key factory is chosen from the stored parameter OIDs, as for public keys.
   string oidHash         = new ObjectIdentifier(Encodable.Decode(key.GetAttribute(PKCS11.CKA_GOSTR3411_PARAMS))).Value;
   IKeyFactory keyFactory =
KeyParamFactory.GetKeyFactory(oidCurve, oidHash);
 
   // Вернуть закрытый ключ
   return new GOSTR3410.PrivateKey(this, keyFactory, key, container);
  }

  /// <summary>
  /// Static, so every Provider instance shares one password cache.
  /// </summary>
  private static PasswordCache Cache = new PasswordCache();

  // Функция пользователя
  private PasswordCallback callback;
    }
}
