using System;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	///////////////////////////////////////////////////////////////////////
	// Исключение, возникающее, если объект не найден
	///////////////////////////////////////////////////////////////////////

	public class ObjectNotFoundException : SystemException
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectNotFoundException(string message, Exception exception) 
		
		: base(message, exception) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectNotFoundException(string message) 
		
		: base(message) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectNotFoundException(Exception exception) 
		
		: base(Localization.Message.E_OBJECT_NOT_FOUND, exception) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		[DebugAspect]
		public ObjectNotFoundException() 
		
		: base(Localization.Message.E_OBJECT_NOT_FOUND) {}
	}
}
