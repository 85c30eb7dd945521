using System;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Интерфейс хэширования

	public abstract class Hash : IHash, IDisposable
	{
	// Закрыть хэширование
	~Hash() { hHash.Destroy(); }

	// Контекст и хэндл хэширования
	protected ContextHandle hContext; private HashHandle hHash = null;

	// Конструктор
	protected Hash(ContextHandle hContext) { this.hContext = hContext; }

	// Создать алгоритм хэширования
	public abstract HashHandle Construct();
	
	// Инициализировать хэширование
	public virtual void Init()
		{
		// Создать алгоритм хэширования
		HashHandle hHash = Construct();
		// Запомнить созданный алгоритм
		this.hHash = hHash;
		}

	// Захэшировать данные
	public virtual void Update(byte[] data, int dataOff, int dataLen)
		{
		hHash.HashData(data, dataOff, (uint)dataLen, 0);
		}

	// Длина хэш-кода и входного блока
	public abstract int HashSize { get; }
	public abstract int BlockSize { get; }

	// Завершить хэширование
	public virtual int Finish(byte[] buffer, int bufferOff)
		{
		// The hash handle is always destroyed, even if reading the value fails, so Init must run
		// again before reuse. The buffer needs room for the whole value from bufferOff, or
		// Array.Copy throws.
		try	
			{
			// получить значение хэш-кода
			byte[] data = Handle.GetParam(hHash, HP.HASHVAL, 0);
			// сохранить в выходном буфере
			Array.Copy(data, 0, buffer, bufferOff, data.Length);
			// вернуть длину хэш-кода
			return data.Length;
			}
		finally { hHash.Destroy(); }
		}

	// Закрыть алгоритм
	protected virtual void Dispose(bool disposing)
		{
		// Explicit disposal destroys the hash handle; the finalizer does so on its own.
		if (disposing) hHash.Destroy();
		}

	// Закрыть интерфейс
	public void Dispose()
		{
		// закрыть интерфейс
		Dispose(true); GC.SuppressFinalize(this);
		}
	}
}
