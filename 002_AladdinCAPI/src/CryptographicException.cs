using System;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	///////////////////////////////////////////////////////////////////////
	// Ошибка при выполнении криптографических операций
	///////////////////////////////////////////////////////////////////////
	public class CryptographicException : System.Security.Cryptography.CryptographicException
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public CryptographicException(string message, Exception exception) 

		: base(message, exception) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public CryptographicException(string message) 

		: base(message) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public CryptographicException(int code)
			
		: base(code) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public CryptographicException()
		{}

		////////////////////////////////////////////////////////////
		// Свойства
		////////////////////////////////////////////////////////////

		public int ErrorCode { get { return HResult; } }
	}
}
