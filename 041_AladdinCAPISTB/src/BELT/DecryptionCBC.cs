using PostSharp.Extensibility;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;

using Aladdin.Logging;

////////////////////////////////////////////////////////////////////////////////
//
// Исходный файл:	DecryptionCBC.cs
//
// Краткое описание:	Режим сцепления блоков для расшифрования.
//
////////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.BELT
{
////////////////////////////////////////////////////////////////////////////
// Режим сцепления блоков для расшифрования
////////////////////////////////////////////////////////////////////////////
class DecryptionCBC : Aladdin.CAPI.DecryptionCBC
{
	// конструктор
	public DecryptionCBC(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key, iv) 
	{
	}

	// инициализация
	protected override void Init(IKey key)
	{
		// основная инициализация (IV используется как есть, как и в EncryptionCBC)
		base.Init(key);
	}	
}
}
