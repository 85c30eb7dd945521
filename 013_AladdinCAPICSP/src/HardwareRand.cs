using System;
using Aladdin.ASN1;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Аппаратный датчик случайных чисел

	public class HardwareRand : IRand, IDisposable
	{
	// Закрыть задание
	~HardwareRand() { hProvider.Destroy(); }

	// Хэндл провайдера
	private ProviderHandle hProvider = null;
	
	// Датчик случайных чисел
	private IRand rand = null;

	// Конструктор (датчик владеет своей ссылкой на провайдер)
	public HardwareRand(ProviderHandle hProvider)
		{
		this.hProvider = new ProviderHandle(hProvider); rand = new ContextRand(this.hProvider);
		}

	// Датчик случайных чисел провайдера (CryptGenRandom)
	private class ContextRand : IRand
		{
		private ContextHandle hContext; public ContextRand(ContextHandle hContext) { this.hContext = hContext; }

		public void Generate(byte[] buffer, int bufferOff, int bufferLen) { hContext.Generate(buffer, bufferOff, bufferLen); }
		}

	// Сгенерировать данные
	public virtual void Generate(byte[] buffer, int bufferOff, int bufferLen)
		{
		// All generation is delegated to the wrapped sensor; this class only adds ownership of the
		// provider handle.
		rand.Generate(buffer, bufferOff, bufferLen);
		}

	// Закрыть датчик
	protected virtual void Dispose(bool disposing)
		{
		// Only explicit disposal releases the handle here.
		if (disposing) hProvider.Destroy();
		}

	// Закрыть датчик
	public void Dispose()
		{
		Dispose(true); GC.SuppressFinalize(this);
		}
	};
}
