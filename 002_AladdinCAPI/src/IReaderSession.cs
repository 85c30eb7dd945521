/*
 * Describes a session on a card reader: it can be locked and unlocked, and it sends control codes
 * and APDU commands, each returning reply bytes.
 */
namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Интерфейс IReaderSession
///////////////////////////////////////////////////////////////////////////
public interface IReaderSession
{
	// Считыватель
	IReader Reader {get;}

	// Блокирование сессии
	void Lock();
	/// <summary>
	/// Unlock is the counterpart to Lock, and IsLocked reports which of the two states the session
	/// is in.
	/// </summary>
	void Unlock();
	bool IsLocked();

	// Управляющая команда
	byte[] SendControl(int code, byte[] data, int max);

	// Исполнение APDU-команды
	byte[] SendCommand(byte[] data, int max);
}
}
