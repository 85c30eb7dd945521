namespace Aladdin.CAPI
{
using System;
using System.Runtime.CompilerServices;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

////////////////////////////////////////////////////////////////////////////
// Сформировать электронную подпись
////////////////////////////////////////////////////////////////////////////
public abstract class HashSignData : ISignData
{
    // Сформировать электронную подпись
    public void Init(IPrivateKey privateKey, IRand rand) { try
    {
        // вычислить алгоритм хэширования
        hashAlgorithm = CreateHashAlgorithm(privateKey.KeyFactory);
        
        // перейти в начальное состояние
        hashAlgorithm.Init();

        // сохранить ключ подписи
        this.privateKey = privateKey;
    }
    catch (Exception e) { if (Log.Error) Log.Exception(e); throw; } }
    /// <summary>
    /// Must follow Init: hashAlgorithm stays null until Init runs, so calling Update first throws.
    /// Any number of calls, including zero, add to one running hash.
    /// </summary>
    public void Update(byte[] data, int dataOff, int dataLen) { try
    {
        // добавить очередные данные к сообщению
        hashAlgorithm.Update(data, dataOff, dataLen);
    }
    catch (Exception e) { if (Log.Error) Log.Exception(e); throw; } }
    /// <summary>
    /// Hash parameters come from the key factory saved in Init, so the identifier passed to Sign
    /// matches the hash chosen for that key.
    /// </summary>
    public byte[] Finish(IRand rand) { try
    {
        // получить параметры алгоритма хэширования
        AlgorithmIdentifier hashAlg = GetHashParameters(privateKey.KeyFactory); 

        // вычислить хэш сообщения
        byte[] hash = new byte[hashAlgorithm.HashSize]; 
        // The hash buffer is sized from HashSize, so a subclass's IHash decides the length handed
        // to the signer.
        hashAlgorithm.Finish(hash, 0);

        // выполнить подписание
        byte[] signature = CreateSignAlgorithm().Sign(privateKey, rand, hashAlg, hash);
        
        // вернуть подпись
        return signature;
    }
    catch (Exception e) { if (Log.Error) Log.Exception(e); throw; } }

    // Параметры и алгоритм хэширования
    protected abstract AlgorithmIdentifier GetHashParameters(IKeyFactory keyFactory);
    /// <summary>
    /// Both hash methods receive the same key factory and must agree; the identifier describes the
    /// hash this one computes.
    /// </summary>
    protected abstract IHash CreateHashAlgorithm(IKeyFactory keyFactory);

    // Создать алгоритм подписи
    protected abstract ISignHash CreateSignAlgorithm();

    // Конструктор 
    protected HashSignData() { }
    
    // Алгоритм хэширования и ключ подписи
    private IHash        hashAlgorithm;
    /// <summary>
    /// Set together in Init and read in Finish; one instance serves one signing operation at a
    /// time.
    /// </summary>
    private IPrivateKey  privateKey;    
}
}
