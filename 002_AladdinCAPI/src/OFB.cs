namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
//
// Режим зашифрования с обратной связью по выходу (гаммированию)
//
///////////////////////////////////////////////////////////////////////////
using System;
using Aladdin.Logging;

/// <summary>
/// In OFB the same step encrypts and decrypts. The keystream depends only on the key and the IV,
/// never on the data.
/// </summary>
public class OFB : BlockMode
{
    // создать режим зашифрования
[PublicAspect]
    public OFB(IBlockEngine engine, IKey key, byte[] iv)
        : base(engine, key)
    {
        // сохранить синхропосылку
        this.iv = (byte[])iv.Clone();
    }

    // установить ключ зашифрования
[PublicAspect]
    protected override void Init(IKey key)
    {
        // сохранить алгоритм
        encryption = BlockEngine.GetEncryption(key);
    }

    // блочное преобразование
[PublicAspect]
    protected override IKey BlockTransform(
        IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
    {
        // зашифровать синхропосылку
        encryption.Transform(iv, 0, iv, 0);
        // зашифровать блок
        Array.Copy(data, dataOff, buf, bufOff, iv.Length);
        // The keystream lives in iv and changes on every call, so two streams with the same key
        // and IV would share a keystream.
        for (int i = 0; i < iv.Length; i++) buf[bufOff+i] ^= iv[i];
        // вернуть ключ
        return key;
    }

    // алгоритм
    protected IBlockTransform encryption;

    // синхропосылка
    protected byte[] iv;
}
}
