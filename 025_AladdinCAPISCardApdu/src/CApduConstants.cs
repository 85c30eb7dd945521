namespace Aladdin.CAPI.SCard.Apdu
{
	public class CApduConstants
	{
		#region Public types
		public enum TApduConstants : uint
		{
			/// <summary>
			/// 0x100 = 256 bytes, passed to SendCommand as the reply size limit.
			/// </summary>
			MAX_RAPDU_SIZE = 0x100, // максимальный размер ответа
			ERROR_CODE_SIZE = 0x2 // размер кода ошибки, приходит последним в R-APDU
		}

		public enum TApduErrorCodes : ushort
		{
			SW_CARD_WARNING = 0x6200, // карта не выполнила обработку пакета в объеме, определяемом кодом SW2
			SW_DATA_DAMAGED = 0x6281, // Искажение данных
			SW_FILE_READ = 0x6282, // EOF – файл считан не полностью
			SW_FILE_STATE = 0x6283, // Выбранный файл недействителен
			SW_SENSOR = 0x6286, // не готов сенсор
			/// <summary>
			/// The low bits carry the remaining tries, so a reply such as 0x6303 never equals this
			/// value exactly. Match on the high byte instead.
			/// </summary>
			SW_WRONG_PIN = 0x6300, // Неверный пароль. При этом младшие 4 бита являются счетчиком попыток, их оставшееся количество возвращается как 4 последних бита
			SW_CARD_ERROR = 0x6400, // Ошибка карты, ответ не сформирован
			SW_NOT_ALLOWED = 0x6900, // Запрещенные условия исполнения либо требуемый объект отсутствует
			SW_PIN_BLOCKED = 0x6983, // Рабочий пароль запрещен (счетчик попыток исчерпан, но политиками PIN_POLICY случай трактуется как ошибка, а не блокировка)
			SW_WRONG_DATA = 0x6A80, // Неверное содержимое поля данных команды
			SW_NOT_FOUND = 0x6A82, // Файл не найден
			SW_FILE_WRITE = 0x6A84, // Не хватает памяти для создаваемого объекта
			SW_FOUND = 0x6A89, // Файл (ключ, сертификат) уже существует
			SW_PARAMETERS = 0x6B00, // Неверное содержание параметров Р1-Р2 команды
			SW_TECH = 0x6F00,
			SW_OK = 0x9000, // Нормальное завершение команды
			/// <summary>
			/// This is not a card status. CheckIfExist uses it for replies too short to hold a
			/// status word.
			/// </summary>
			UNKNOWN = 0 // для внутреннего использования
		}

		/// <summary>
		/// CLA_STANDART, P1_NONE and P2_NONE all share value 0, so converting 0 back to a name is
		/// ambiguous.
		/// </summary>
		public enum TStandartApduBytes : byte
		{
			CLA_STANDART = 0,
			CLA_SPECIFIC = 0x80,
			P1_NONE = 0,
			P2_NONE = 0,
			INS_SELECT = 0xA4,
			P1_SELECT_APPLET = 4,
		}
#endregion
	}
}
