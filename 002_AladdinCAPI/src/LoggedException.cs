using System;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Протоколирование исключений алгоритмов
///////////////////////////////////////////////////////////////////////////
public static class Log
{
	// протокол библиотеки (log4net "ServicesTrace", как у аспектов Aladdin.Logging), если он настроен
	private static log4net.ILog Logger 
	{ 
		get { return log4net.LogManager.Exists("ServicesTrace"); } 
	}
	// признак протоколирования ошибок
	public static bool Error 
	{ 
		get { log4net.ILog logger = Logger; return logger != null && logger.IsErrorEnabled; } 
	}
	// записать исключение в протокол
	public static void Exception(Exception e)
	{
		log4net.ILog logger = Logger; if (logger != null) logger.Error(e.Message, e);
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
