using PostSharp.Extensibility;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;

using Aladdin.Math;

using Aladdin.Logging;

////////////////////////////////////////////////////////////////////////////////
//
// Исходный файл:	ctr.cs
//
// Краткое описание:	Режим гаммирования 128.
//
////////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.BELT
{
////////////////////////////////////////////////////////////////////////////
// Режим гаммирования
////////////////////////////////////////////////////////////////////////////
class CTR : Aladdin.CAPI.CTR
{
	// конструктор
	public CTR(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key, iv) 
	{
	}

	// инициализация
	protected override void Init(IKey key) 
	{
		// основная инициализация
		base.Init(key);
	
		// получить текущий вектор
		encryption.Transform(iv, 0, iv, 0);

		// увеличить вектор
		Increment();
	}

	// увеличение вектора
	protected override void Increment()
	{
		// для всех байт
		for (int i = 0; i < iv.Length; i++)	
		{
			// увеличить байт
			iv[i] = (byte)((iv[i] + 1) & 0xff); if (iv[i] != 0) break;
		}
	}
}
}
