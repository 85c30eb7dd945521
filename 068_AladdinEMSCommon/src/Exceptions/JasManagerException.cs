using System;
using System.Runtime.Serialization;
using MelmeLin.Common;

namespace Aladdin.EMS.Common.Exceptions
{
	/// <summary>
	/// Codes follow the same rule: each value equals its field name and is the key of the localized
	/// message. Connection, settings, rejected request, client error and QR-code module failures
	/// each have their own code, so handlers can tell them apart.
	/// </summary>
	[Serializable]
	public class JasManagerException : EAPLocaleException
	{
		public JasManagerException(string ID, Exception InnerEx, params object[] Args) : base(ID, InnerEx, Args) { }
		public JasManagerException(string ID, params object[] Args) : base(ID, Args) { }
		/// <summary>
		/// As in the crypto device exception, an Exception second argument binds here rather than
		/// to the params overload. A bare null there does not compile without a cast.
		/// </summary>
		public JasManagerException(string ID, Exception InnerEx) : base(ID, InnerEx) { }
		public JasManagerException(string ID) : base(ID) { }
		/// <summary>
		/// Needed to rebuild the exception after serialization.
		/// </summary>
		public JasManagerException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// Базовый класс ошибок для ЖАС. Используется в случае, если сервер недоступен и подключиться к нему невозможно
		/// </summary>
		public static readonly string E_JAS_NO_CONNECTION_ERROR = "E_JAS_NO_CONNECTION_ERROR";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. Используется в случае, если отсутствуют правильные настройки подключения к серверу.
		/// </summary>
		public static readonly string E_JAS_NO_CONNECTION_SETTINGS_ERROR = "E_JAS_NO_CONNECTION_SETTINGS_ERROR";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. Используется в случае отклонения запроса от сервера (у клиента отсутствуют права на взаимодействие
		/// либо сервер проинформировал о недействительном запросе, ссылающимся на неиспользуемое состояние БД и т.д.)
		/// </summary>
		public static readonly string E_JAS_INTERACTION_WITH_SERVER_ERROR = "E_JAS_INTERACTION_WITH_SERVER_ERROR";

		/// <summary>
		/// USES_DIFFERENT_DB – Используется ЖАС, который работает с другой БД (не той, в которой хранятся данные для предустановленных КУ).
		/// </summary>
		public static readonly string E_JAS_USES_DIFFERENT_DB = "E_JAS_USES_DIFFERENT_DB";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. Используется в случае возникновения ошибки при работе ЖАС-клиента
		/// </summary>
		public static readonly string E_JAS_APPLICATION_ERROR = "E_JAS_APPLICATION_ERROR";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. Используется в случае возникновения ошибки при взаимодействии любого веб-сервиса и клиента
		/// </summary>
		public static readonly string E_JAS_COMMON_APPLICATION_ERROR = "E_JAS_COMMON_APPLICATION_ERROR";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. выводится в случае, если в настройках установлена опция "не использовать модуль генерации QR-кодов",
		/// а также при регистрации URL, если права доступа не определены
		/// </summary>
		public static readonly string E_JAS_QR_CODE_WS_DISABLED_ERROR = "E_JAS_QR_CODE_WS_DISABLED_ERROR";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. выводится в случае, если модуль для генерации QR-кодов вернул некорректный ответ
		/// </summary>
		public static readonly string E_JAS_QR_CODE_WS_INVALID_RESPONSE_ERROR = "E_JAS_QR_CODE_WS_INVALID_RESPONSE_ERROR";

		/// <summary>
		/// Базовый класс ошибок для ЖАС. выводится в случае, если веб-сервис вернул ошибку
		/// </summary>
		public static readonly string E_JAS_QR_CODE_WS_INVALID_RESPONSE_CODE_ERROR = "E_JAS_QR_CODE_WS_INVALID_RESPONSE_CODE_ERROR";
	}
}
