/*
 * Fills caller buffers with random bytes from a CNG algorithm provider handle, which it takes over
 * and destroys on Dispose.
 */
using System;

using Aladdin.ASN1;
using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
	////////////////////////////////////////////////////////////////////////
	public class Rand : IRand
	{
		// конструктор
        public Rand(BProviderHandle hProvider)
		{
			// сохранить параметры
			this.hProvider = hProvider; 
		}

		////////////////////////////////////////////////////////////////////
		public virtual void Generate(byte[] buffer, int bufferOff, int bufferLen)
		{
            // в зависимости от провайдера
			hProvider.Generate(buffer, (uint)bufferOff, (uint)bufferLen,
                0 /* dwFlags */); 
		}

		////////////////////////////////////////////////////////////////////
		protected virtual void Dispose(bool disposing)
		{
			// The provider handle is released only through Dispose(true); Generate relies on it
			// and cannot be used afterwards.
			if (disposing)
			{
				// освободить ресурсы
                hProvider.Destroy();
			}
		}

		////////////////////////////////////////////////////////////////////
		public void Dispose()
		{
			Dispose(true); GC.SuppressFinalize(this);
		}

		///////////////////////////////////////////////////////////////////////
        BProviderHandle hProvider;
	}
}
