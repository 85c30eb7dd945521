using System;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	///////////////////////////////////////////////////////////////////////
	// Исключение, возникающее, если объект уже существует
	///////////////////////////////////////////////////////////////////////

	public class ObjectAlreadyExistsException : SystemException
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectAlreadyExistsException(string message, Exception exception) 
		
		: base(message, exception) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectAlreadyExistsException(string message) 
		
		: base(message) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectAlreadyExistsException(Exception exception) 
		
		: base(Localization.Message.E_OBJECT_ALREADY_EXISTS, exception) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectAlreadyExistsException() 
		
		: base(Localization.Message.E_OBJECT_ALREADY_EXISTS) {}
	}
}
