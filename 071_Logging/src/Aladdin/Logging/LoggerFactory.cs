using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using log4net;

namespace Aladdin.Logging
{
	/// <summary>
	/// Протоколы log4net по классу вызывающего кода.
	/// </summary>
	public static class LoggerFactory
	{
		/// <summary>
		/// Протокол класса, из которого выполнен вызов.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ILog getOwnInstance()
		{
			return LogManager.GetLogger(new StackFrame(1, false).GetMethod().DeclaringType);
		}
	}
}
