using PostSharp.Aspects;

using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Параметры симметричного шифрования.
/// </summary>
[DebugAspect]
public class CipherParameters : Sequence
{
    // Структура данных
    private static readonly Item[] info;

    /// <summary>
    /// Конструктор с заданным кодируемым объектом.
    /// </summary>
    /// <param name="encodable">Кодируемый объект.</param>
    public CipherParameters(IEncodable encodable) : base(encodable, info) 
    {
        // для допустимых значений
        OctetString.Validate(IV, false, 8, 8);
    }

    /// <summary>
    /// Конструктор с заданными значениями полей.
    /// </summary>
    /// <param name="iv">Синхропосылка.</param>
    /// <param name="paramSet">Идентификатор набора параметров.</param>
	public CipherParameters(OctetString iv, ObjectIdentifier paramSet) : 
		base(info, new IEncodable[] { iv, paramSet }) 
	{
        // для допустимых значений
        OctetString.Validate(IV, true, 8, 8);
	}


    /// <summary>
    /// Cинхропосылка.
    /// </summary>
    public OctetString IV { get { return (OctetString)this[0]; } }

    /// <summary>
    /// Идентификатор набора параметров.
    /// </summary>
    public ObjectIdentifier ParamSet { get { return (ObjectIdentifier)this[1]; } }


	/// <summary>
	/// Инициализация класса.
	/// </summary>
    static CipherParameters()
    {
        // задать структуру данных
        info = new Item[]
        {
            // синхропосылка
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Normal),

            // идентификатор набора параметров
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Normal)
        };
    }
}
}
