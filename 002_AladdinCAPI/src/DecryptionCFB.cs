namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
//
// Режим расшифрования с обратной связью по шифртексту
//
///////////////////////////////////////////////////////////////////////////
using System;
using Aladdin.Logging;

/// <summary>
/// CFB decryption keeps its own copy of the IV, so the caller's array is never changed. Each block
/// must be exactly iv.Length bytes.
/// </summary>
public class DecryptionCFB : BlockMode
{
    // создать режим расшифрования
[PublicAspect]
    public DecryptionCFB(IBlockEngine engine, IKey key, byte[] iv)
        : base(engine, key)
    {
        // сохранить синхропосылку
        this.iv = (byte[])iv.Clone();
    }

    // установить ключ расшифрования
[PublicAspect]
    protected override void Init(IKey key)
    {
        // получить алгоритм зашифрования
        encryption = BlockEngine.GetEncryption(key);
    }

    // блочное преобразование
[PublicAspect]
    protected override IKey BlockTransform(
        IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
    {
        // сохранить блок данных
        byte[] saved = new byte[iv.Length];
        // The ciphertext is copied first because buf may be the same array as data. It becomes the
        // next IV once the output has been written.
        Array.Copy(data, dataOff, saved, 0, iv.Length);
        // зашифровать синхропосылку
        encryption.Transform(iv, 0, iv, 0);
        // расшифровать блок
        for (int i = 0; i < iv.Length; i++) iv[i] ^= saved[i];
        // вернуть расшифрованный блок
        Array.Copy(iv, 0, buf, bufOff, iv.Length);
        // обновить синхропосылку
        Array.Copy(saved, 0, iv, 0, iv.Length);
        // The IV is overwritten in place, so blocks must be fed in order. Replaying one breaks
        // every block after it.
        return key;
    }

    // алгоритм
    protected IBlockTransform encryption;

    // синхропосылка
    protected byte[] iv;
}
}
