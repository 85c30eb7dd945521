namespace Aladdin.CAPI
{
using System;
using System.Runtime.CompilerServices;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

////////////////////////////////////////////////////////////////////////////
// Проверить электронную подпись
////////////////////////////////////////////////////////////////////////////
public abstract class HashVerifyData : IVerifyData
{
    // Проверить электронную подпись 
    public void Init(IPublicKey publicKey, byte[] signature) { try
    {
        // вычислить алгоритм хэширования
        hashAlgorithm = CreateHashAlgorithm(publicKey.KeyFactory);
        
        // перейти в начальное состояние
        hashAlgorithm.Init();
 
        // сохранить ключ и подпись
        this.publicKey = publicKey;
        // The signature array is kept by reference until Finish, so the caller must not change it
        // between Init and Finish.
        this.signature = signature;
    }
    catch (Exception e) { if (Log.Error) Log.Exception(e); throw; } }
    /// <summary>
    /// Must follow Init, which creates hashAlgorithm; before that the field is null.
    /// </summary>
    public void Update(byte[] data, int dataOff, int dataLen) { try
    {
        // добавить очередные данные к сообщению
        hashAlgorithm.Update(data, dataOff, dataLen);
    }
    catch (Exception e) { if (Log.Error) Log.Exception(e); throw; } }     
    /// <summary>
    /// The hash identifier is derived again from the public key's factory, so it must match what
    /// the signer used or Verify sees a different digest description.
    /// </summary>
    public bool Finish() { try
    {
        // получить параметры алгоритма хэширования
        AlgorithmIdentifier hashAlg = GetHashParameters(publicKey.KeyFactory); 

        // вычислить хэш сообщения
        byte[] hash = new byte[hashAlgorithm.HashSize]; 
        // The hash buffer length comes from HashSize, so the digest length is set by the
        // subclass's hash.
        hashAlgorithm.Finish(hash, 0);

        // выполнить проверку подписи
        bool valid = CreateVerifyAlgorithm().Verify(publicKey, hashAlg, hash, signature);
        
        // вернуть признак корректности
        return valid;
    }
    catch (Exception e) { if (Log.Error) Log.Exception(e); throw; } }     

    // Параметры и алгоритм хэширования
    protected abstract AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory);
    /// <summary>
    /// Called once per Init; a new hash object means a repeated Init drops any data hashed before.
    /// </summary>
    protected abstract IHash CreateHashAlgorithm(IKeyFactory keyFactory);

    // Алгоритм проверки подписи
    protected abstract IVerifyHash CreateVerifyAlgorithm();
 
    // Конструктор 
    protected HashVerifyData() { }
    
    // Алгоритм хэширования и открытый ключ
    private IHash       hashAlgorithm;
    private IPublicKey  publicKey;    
    /// <summary>
    /// Finish compares against this; Init stores it without checks.
    /// </summary>
    private byte[]      signature; 
}
}
