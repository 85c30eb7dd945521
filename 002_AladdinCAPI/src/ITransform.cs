namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Симметричное преобразование блоков
///////////////////////////////////////////////////////////////////////////
public interface ITransform : IAlgorithm
{
	// Размер блока в октетах
	int BlockSize {get;}

	// Инициализация
	void Init();

	// Обработка данных
	int Transform(byte[] data, int dataOff, int dataLen,
		byte[] buf, int bufOff);

	// Дополнение и обработка данных
	int Finish(byte[] data, int dataOff, int dataLen,
		byte[] buf, int bufOff);
}

///////////////////////////////////////////////////////////////////////////
// Режим дополнения данных
///////////////////////////////////////////////////////////////////////////
public enum PaddingMode
{
	// Отсутствует
	None = 1,

	// PKCS#7 
	PKCS7 = 2,

	// ISO/IEC 9797-1
	ISO_9797 = 3
}
}
