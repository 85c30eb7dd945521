/*
 * Defines severity levels and one write method through which a named source reports a message to a
 * log.
 */
using System.Diagnostics;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Протокол
///////////////////////////////////////////////////////////////////////////
public enum LogLevel
{
	/// <summary>
	/// Each member after Info adds one, so Debug is 1 and Fatal is 4.
	/// </summary>
	Info = 0,
	Debug,
	Warn,
	Error,
	Fatal
}

public interface ILog
{
	// Запись в протокол
	void Write(string source, LogLevel level, string message);
}
}
