using System.Runtime.InteropServices;

using PostSharp.Aspects;

using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Зашифрованный ключ.
/// </summary>
[DebugAspect]
public class EncryptedKey : Sequence
{
    // Структура данных
    private static readonly Item[] info;

    /// <summary>
    /// Конструктор с заданным кодируемым объектом.
    /// </summary>
    /// <param name="encodable">Кодируемый объект.</param>
    public EncryptedKey(IEncodable encodable) : base(encodable, info) 
    {
        // для допустимых значений
        OctetString.Validate(Encrypted, false, 32, 32);
        // The mask is checked at the same fixed length as the encrypted key, 32 bytes, because it
        // is applied to the key byte for byte. It is declared optional under context tag 0, so
        // decoded input may omit it, and Validate is called with false here rather than true as in
        // the value constructor.
        OctetString.Validate(MaskKey,   false, 32, 32);
        // The check value is exactly 4 bytes, independent of the key size. A longer or shorter
        // value fails validation, as does one of the other fields with the wrong length.
        OctetString.Validate(MacKey,    false, 4, 4);
    }

    /// <summary>
    /// Конструктор с заданными значениями.
    /// </summary>
    /// <param name="encryptedKey">Зашифрованные данные.</param>
    /// <param name="maskKey">Маскирующая последовательность.</param>
    /// <param name="macKey">Имитовставка.</param>
	public EncryptedKey(OctetString encryptedKey, OctetString maskKey, OctetString macKey
	    ) : base(info, new IEncodable[] { encryptedKey, maskKey, macKey }) 
	{
        // для допустимых значений
        OctetString.Validate(Encrypted, true, 32, 32);
        // Passing true here rather than false, as the decoding constructor does, changes how
        // Validate treats the supplied values. The lengths stay fixed: 32 bytes for the key and
        // mask, 4 for the check value.
        OctetString.Validate(MaskKey,   true, 32, 32);
        // Field order must match the info table: encrypted key, mask, check value. The indexers
        // read positions 0, 1 and 2.
        OctetString.Validate(MacKey,    true, 4, 4);
	}


    /// <summary>
    /// Зашифрованный ключ.
    /// </summary>
    public OctetString Encrypted { get { return (OctetString)this[0]; } }

    /// <summary>
    /// Маскирующая последовательность.
    /// </summary>
    public OctetString MaskKey { get { return (OctetString)this[1]; } }

    /// <summary>
    /// Имитовставка.
    /// </summary>
    public OctetString MacKey { get { return (OctetString)this[2]; } }


	/// <summary>
	/// Инициализация класса.
	/// </summary>
    static EncryptedKey()
    {
        // задать структуру данных
        info = new Item[]
        {
            // зашифрованные данные
            new Item(
                ObjectCreator<OctetString>.Factory(), TypeUse.Normal, Tag.Any),

            // маскирующая последовательность
            new Item(
                ObjectCreator<OctetString>.Factory(), TypeUse.Optional, Tag.Context(0)),

            // имитовставка
            new Item(
                ObjectCreator<OctetString>.Factory(), TypeUse.Normal, Tag.Any)
        };
    }
}

/// <summary>
/// Зашифрованный ключ.
/// </summary>
[DebugAspect]
public class EncryptedKey_512 : Sequence
{
    // тип ключа
    private const int m_KeySize = 64;

    // Структура данных
    private static readonly Item[] info;

    /// <summary>
    /// Конструктор с заданным кодируемым объектом.
    /// </summary>
    /// <param name="encodable">Кодируемый объект.</param>
    public EncryptedKey_512(IEncodable encodable) : base(encodable, info) 
    {
        // для допустимых значений
        OctetString.Validate(Encrypted, false, m_KeySize, m_KeySize);
        // The 512-bit variant doubles both the key and the mask to m_KeySize, 64 bytes, against 32
        // in EncryptedKey. The check value stays at 4 bytes.
        OctetString.Validate(MaskKey,   false, m_KeySize, m_KeySize);
        OctetString.Validate(MacKey,    false, 4, 4);
    }

    /// <summary>
    /// Конструктор с заданными значениями.
    /// </summary>
    /// <param name="encryptedKey">Зашифрованные данные.</param>
    /// <param name="maskKey">Маскирующая последовательность.</param>
    /// <param name="macKey">Имитовставка.</param>
	public EncryptedKey_512(OctetString encryptedKey, OctetString maskKey, OctetString macKey
	    ) : base(info, new IEncodable[] { encryptedKey, maskKey, macKey })
	{
        // для допустимых значений
        OctetString.Validate(Encrypted, true, m_KeySize, m_KeySize);
        // The value constructor applies the same 64, 64 and 4 byte lengths as the decoding
        // constructor. Only the boolean argument differs.
        OctetString.Validate(MaskKey,   true, m_KeySize, m_KeySize);
        OctetString.Validate(MacKey,    true, 4, 4);
	}


    /// <summary>
    /// Зашифрованный ключ.
    /// </summary>
    public OctetString Encrypted { get { return (OctetString)this[0]; } }

    /// <summary>
    /// Маскирующая последовательность.
    /// </summary>
    public OctetString MaskKey { get { return (OctetString)this[1]; } }

    /// <summary>
    /// Имитовставка.
    /// </summary>
    public OctetString MacKey { get { return (OctetString)this[2]; } }


	/// <summary>
	/// Инициализация класса.
	/// </summary>
    static EncryptedKey_512()
    {
        // задать структуру данных
        info = new Item[]
        {
            // зашифрованный ключ
            new Item(
                ObjectCreator<OctetString>.Factory(), TypeUse.Normal, Tag.Any),

            // маскирующая последовательность
            new Item(
                ObjectCreator<OctetString>.Factory(), TypeUse.Optional, Tag.Context(0)),

            // имитовставка
            new Item(
                ObjectCreator<OctetString>.Factory(), TypeUse.Normal, Tag.Any)
        };
    }
}
}
