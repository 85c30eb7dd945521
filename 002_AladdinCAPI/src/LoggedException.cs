using System;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Протоколирование исключений алгоритмов
///////////////////////////////////////////////////////////////////////////
public static class Log
{
	// признак протоколирования ошибок
	public static bool Error 
	{ 
		get { return System.Diagnostics.Trace.Listeners.Count > 0; } 
	}
	// записать исключение в протокол
	public static void Exception(Exception e)
	{
		System.Diagnostics.Trace.TraceError("{0}: {1}", e.GetType().FullName, e.Message);
	}
}

public static class LoggedException
{
	// записать исключение в протокол и вернуть его для повторного выброса
	public static Exception Decorate(Exception e)
	{
		if (Log.Error) Log.Exception(e); return e;
	}
}
}
