namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
//
// Режим зашифрования/расшифрования в режиме счетчика
//
///////////////////////////////////////////////////////////////////////////
using System;
using Aladdin.Logging;

/// <summary>
/// The IV serves as the counter. Subclasses choose how Increment advances it, for example which
/// bytes count and how overflow wraps.
/// </summary>
public abstract class CTR : BlockMode
{
    // создать режим зашифрования
[PublicAspect]
    public CTR(IBlockEngine engine, IKey key, byte[] iv)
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
        // сохранить блок данных
        byte[] saved = new byte[iv.Length];
        // The input is saved before the output is written, because buf may be the same array as
        // data. Increment runs after encryption, so the first block uses the IV unchanged.
        Array.Copy(data, dataOff, saved, 0, iv.Length);
        // зашифровать синхропосылку
        encryption.Transform(iv, 0, buf, bufOff);
        // увеличить счетчик
        Increment();
        // зашифровать/расшифровать блок
        for (int i = 0; i < iv.Length; i++) buf[bufOff+i] ^= saved[i];
        // вернуть ключ
        return key;
    }

    // увеличение счетчика
    protected abstract void Increment();

    // алгоритм
    protected IBlockTransform encryption;

    // синхропосылка
    protected byte[] iv;
}
}
