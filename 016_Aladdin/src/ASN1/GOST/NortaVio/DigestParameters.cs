using PostSharp.Aspects;

using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.ASN1.GOST.NortaVio
{
/// <summary>
/// Параметры алгоритма хэширования.
/// </summary>
[DebugAspect]
public class DigestParameters : Choice
{
    // Структура данных
    private static readonly Item[] info;

	/// <summary>
	/// Конструктор.
	/// </summary>
	public DigestParameters() : base(info) {}

	/// <summary>
	/// Инициализация класса.
	/// </summary>
    static DigestParameters()
    {
        // задать структуру данных
        info = new Item[]
        {
            // отсутствие параметров
            new Item(ObjectCreator<Null>.Factory(), TypeUse.Normal),

            // идентификатор набора параметров
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Normal)
        };
    }
}
}
