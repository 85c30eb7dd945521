using System;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Интерфейс контроля целостности

	public abstract class Mac : IMac, IDisposable
	{
	// Закрыть контроль целостности
	~Mac() { hKey.Destroy(); hHash.Destroy(); }

	// Контекст, хэндл ключа и хэш-функции
	protected ContextHandle hContext;
	private KeyHandle hKey = null; private HashHandle hHash = null;

	// Конструктор
	protected Mac(ContextHandle hContext) { this.hContext = hContext; }

	// Создать симметричный ключ
	public abstract KeyHandle ConstructKey(byte[] key);

	// Создать алгоритм вычисления имитовставки
	public abstract HashHandle Construct(KeyHandle hKey);

	// Длина имитовставки и симметричного ключа
	public abstract int HashSize { get; }
	public abstract int KeySize { get; }

	// Поддерживаемые размеры ключей
	public virtual int[] KeySizes
		{
		// A KeySize of -1 means no fixed size and gives an empty list; a KeySize of 32 gives { 32
		// }.
		get { if (KeySize == -1) return new int[] { }; else return new int[] { KeySize }; }
		}

	// Инициализировать вычисление
	public virtual void Init(IKey key)
		{
		// создать ключ и алгоритм вычисления имитовставки
		hKey = ConstructKey(key.Value); hHash = Construct(hKey);
		}

	// Обработать данные
	public virtual void Update(byte[] data, int dataOff, int dataLen)
		{
		hHash.HashData(data, dataOff, (uint)dataLen, 0);
		}

	// Завершить вычисление
	public virtual int Finish(byte[] buffer, int bufferOff)
		{
		// Both handles are always destroyed, hash first, even when reading fails, so every
		// computation needs a new key and hash.
		try	
			{
			// получить значение имитовставки
			byte[] data = Handle.GetParam(hHash, HP.HASHVAL, 0);
			// сохранить в выходном буфере
			Array.Copy(data, 0, buffer, bufferOff, data.Length);
			// вернуть длину имитовставки
			return data.Length;
			}
		finally { hHash.Destroy(); hKey.Destroy(); }
		}

	// Закрыть алгоритм
	protected virtual void Dispose(bool disposing)
		{
		if (disposing) { hKey.Destroy(); hHash.Destroy(); }
		}

	// Закрыть интерфейс
	public void Dispose()
		{
		// закрыть интерфейс
		Dispose(true); GC.SuppressFinalize(this);
		}
	}
}
