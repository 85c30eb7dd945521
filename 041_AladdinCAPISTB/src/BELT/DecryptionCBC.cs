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
class DecryptionCBC : EncryptionCBC
{
	// конструктор
	public DecryptionCBC(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key, iv) 
	{
	}

	// инициализация
	protected override void Init(IKey key)
	{
		// ресурсы
		IBlockTransform transform = BlockEngine.GetEncryption(key);

		// The IV is passed through the cipher's encryption transform, not decryption, so the
		// chaining value here matches the one EncryptionCBC uses; base.Init runs first, and the IV
		// is then overwritten in place.
		base.Init();

		// получить IV
		transform.Transform(iv, 0, iv, 0);
	}	
}
}
