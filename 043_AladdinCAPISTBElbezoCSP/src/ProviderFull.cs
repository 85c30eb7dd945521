using System;
using Aladdin.CAPI;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.STB.Elbezo.CSP
{
    #region ProviderFull

    // провайдер для работы с полной версией библиотеки "Авест"
    public class ProviderFull : Provider
    {
        // идентификатор для Sign/Verify
        public override uint SignID { get { return 8233; } }    

        // идентификатор для SignKeyx/VerifyKeyx
        public override uint SignKeyxID { get { return 8236; } }

        // идентификатор для Sign/Verify
        public override String SignOID { get { return "1.3.6.1.4.1.12656.1.31"; } }

        // идентификатор OID
        public override String KeyOID   { get { return "1.3.6.1.4.1.12656.1.33"; } }
        
        // идентификатор параметров
        public override String ParamsOID { get { return "1.3.6.1.4.1.12656.105.10"; } }
        
        // конструктор
        public ProviderFull(IFactory factory) 
            : base(factory, 420) {}

        // параметры генерации ключа
        public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
        {
            // для одноцелевых ключей
            if (keyFactory.Oid == "1.3.6.1.4.1.12656.1.33") 
            {
                // создать параметры генерации
                return new STB11762.KeyPairGenerator(this, keyFactory); 
            }
            // для иных параметров
            return null;
        }
        // создать алгоритм
        public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            // для контекста и алгоритмов хэширования
            if (type == typeof(IHash)) { 
                
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма хэширования бЕЛТ
                if (oid == "1.3.6.1.4.1.12656.1.42") { ProviderHandle provider = Handle;

                    // вернуть алгоритм хэширования
                    return new BelT.Hash(provider.Context);
                }
                // для алгоритма хэширования STB 11761
                if (oid == "1.3.6.1.4.1.12656.1.10") { 

                    // заполнить стартовое значение
                    int i = 0; byte[] H = new byte[32]; 

                    // определить стартовое значение
                    do { H[i++] = 0xAA; } while (i < 32); 

                    // вернуть алгоритм хэширования
                    ProviderHandle provider = Handle; return new STB11761.Hash(provider.Context, H);
                }
            }
            else
            // для алгоритмов имитозащиты
            if (type == typeof(IMac))
            {
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма имитозащиты
                if (oid == "1.3.6.1.4.1.12656.1.34") { 

                    // закодировать параметры S-бокса
                    var sbox = new ObjectIdentifier(parameters.Parameters);

                    // вернуть алгоритм имитозащиты
                    ProviderHandle provider = Handle; return new GOST28147.Imito(provider.Context, sbox.Value);                                        
                }
            }
            else
            // для алгоритмов шифрования
            if (type == typeof(ICipher))
            {
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма необходимо ГОСТ-паддинга
                if (oid == "1.3.6.1.4.1.12656.1.34.1.1") { 

                    // закодировать параметры шифрования
                    var cipher = new Aladdin.ASN1.STB.Elbezo.CipherParameters(parameters.Parameters); 

                    // создать алгоритм шифрования
                    ProviderHandle provider = Handle; return new GOST28147.BlockCipher(provider.Context, 
                        cipher.ParamSet.Value, CipherMode.CFB, PaddingMode.None, cipher.IV.Value);                    
                }              
                // для алгоритма необходимо PKCS7-паддинга
                if (oid == "1.3.6.1.4.1.12656.1.34.1.2") { 

                    // закодировать параметры шифрования
                    var cipher = new Aladdin.ASN1.STB.Elbezo.CipherParameters(parameters.Parameters); 

                    // создать алгоритм шифрования
                    ProviderHandle provider = Handle; return new GOST28147.BlockCipher(provider.Context, 
                        cipher.ParamSet.Value, CipherMode.CFB, PaddingMode.PKCS7, cipher.IV.Value);                    
                }              
            }
            else
            // для операции подписания
            if (type == typeof(ISignData))
            {
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма подписания
                if (oid == "1.3.6.1.4.1.12656.1.40") {                    

                    // вернуть алгоритм подписания
                    return new STB11762.SignDataSTB11761(this);                    
                }
            }
            else
            // для операции проверки подписи
            if (type == typeof(IVerifyData))
            {
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма проверки подписи
                if (oid == "1.3.6.1.4.1.12656.1.40") {                    

                    // вернуть алгоритм проверки подписи
                    return new STB11762.VerifyDataSTB11761(this);                    
                }
            }
            else
            // для операции передачи ключа
            if (type == typeof(IKeyTransmit))
            {
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма передачи ключа
                if (oid == "1.3.6.1.4.1.12656.1.32") {

                    // вернуть алгоритм передачи ключа
                    return new STB11762.KeyTransmit(this);                    
                }
            }
            else
            // для операции приема ключа
            if (type == typeof(IKeyRecieve))
            {
                // взять OID алгоритма
                String oid = parameters.Algorithm.Value;

                // для алгоритма приема ключа
                if (oid == "1.3.6.1.4.1.12656.1.32") 
                {
                    // вернуть алгоритм приема ключа
                    return new STB11762.KeyRecieve(this); 
                }
            }
            // в противном случае ошибка
            return null; 
        } 
    }
    #endregion
}
