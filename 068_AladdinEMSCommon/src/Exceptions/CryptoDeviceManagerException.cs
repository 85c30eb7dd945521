using System;
using System.Resources;
using System.Runtime.Serialization;
using MelmeLin.Common;

namespace Aladdin.EMS.Common.Exceptions
{
	/// <summary>
	/// Every code below is a static readonly string whose value equals its field name. That value
	/// is the key for the localized message, so a field may be renamed, but its string must match
	/// the message resources. The codes are readonly fields rather than constants, so they cannot
	/// be used as switch case labels or attribute arguments, and handlers have to compare them with
	/// string equality. The class adds no fields, so nothing beyond the base state is serialized.
	/// </summary>
	[Serializable]
	public class CryptoDeviceManagerException : EAPLocaleException
	{
		/// <summary>
		/// The inner exception comes before the arguments, so a call with a code, an exception and
		/// further values always lands here, and the exception is kept as the cause rather than
		/// formatted. None of the overloads check the code; an unknown code is passed to the base
		/// unchanged.
		/// </summary>
		public CryptoDeviceManagerException( string ID, Exception InnerEx, params object[] Args ) : base( ID, InnerEx, Args ) { }
		/// <summary>
		/// A call with the code and a single value, such as a serial number string, binds here with
		/// a one-element array. A call with only the code binds to the one-parameter overload
		/// instead, not here with an empty array. A literal null as the second argument is
		/// ambiguous between this overload and the (string, Exception) one and does not compile
		/// without a cast.
		/// </summary>
		public CryptoDeviceManagerException( string ID, params object[] Args ) : base( ID, Args ) { }
		/// <summary>
		/// A second argument of type Exception always picks this overload over the params one. So
		/// an exception meant only as a message value becomes the inner exception. Pass it inside
		/// an object array if it is to be used as an argument instead.
		/// </summary>
		public CryptoDeviceManagerException( string ID, Exception InnerEx ) : base( ID, InnerEx ) { }
		/// <summary>
		/// For codes whose message takes no arguments.
		/// </summary>
		public CryptoDeviceManagerException( string ID ) : base( ID ) { }
		/// <summary>
		/// The runtime calls this constructor to rebuild a [Serializable] exception, for example
		/// after it crosses an application domain or remoting boundary. Without it, deserialization
		/// throws SerializationException.
		/// </summary>
		public CryptoDeviceManagerException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }

		/// <summary>
		/// Тип криптоключа не найден.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_TYPE_NOT_FOUND";
		/// <summary>
		/// Криптоключ не найден.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_NOT_FOUND";
		/// <summary>
		/// Тип НПА не найден.
		/// </summary>
		public static readonly string E_EMS_NORMATIVE_DOC_TYPE_NOT_FOUND = "E_EMS_NORMATIVE_DOC_TYPE_NOT_FOUND";
		/// <summary>
		/// НПА не найден.
		/// </summary>
		public static readonly string E_EMS_NORMATIVE_DOC_NOT_FOUND = "E_EMS_NORMATIVE_DOC_NOT_FOUND";
		/// <summary>
		/// Недопустимый статус криптоключа.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_INVALID_STATE = "E_EMS_CRYPTO_DEVICE_INVALID_STATE";
		/// <summary>
		/// Недопустимый устанавливаемый статус при создании криптоключа.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_INVALID_INITIAL_STATE = "E_EMS_CRYPTO_DEVICE_INVALID_INITIAL_STATE";
		/// <summary>
		/// Не установлен предыдущий статус криптоключа.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PREVIOUS_STATE_IS_NOT_SET = "E_EMS_CRYPTO_DEVICE_PREVIOUS_STATE_IS_NOT_SET";
		/// <summary>
		/// Неуникальный серийный номер криптоключа.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_NON_UNIQUE_NUMBER = "E_EMS_CRYPTO_DEVICE_NON_UNIQUE_NUMBER";
		/// <summary>
		/// Пустой серийный номер устройства.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_EMPTY_NUMBER = "E_EMS_CRYPTO_DEVICE_EMPTY_NUMBER";
		/// <summary>
		/// У ключевого устройства определен аплет.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_WITH_APPLET_FORBID = "E_EMS_CRYPTO_DEVICE_WITH_APPLET_FORBID";
		/// <summary>
		/// Тип ключевого устройства является встроенным. Редактирование запрещено.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_IS_BUILTIN = "E_EMS_CRYPTO_DEVICE_TYPE_IS_BUILTIN";
		/// <summary>
		/// Удаляемый тип ключевого устройства используется криптоключами.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_DEVICE = "E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_DEVICE";
		/// <summary>
		/// Удаляемый тип ключевого устройства используется пакетами криптоключей.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_PACKAGE = "E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_PACKAGE";
		/// <summary>
		/// Удаляемый тип ключевого устройства используется лицензиями криптоключей.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_LICENSE = "E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_LICENSE";
		/// <summary>
		/// Некорректный файл с описанием АПМДЗ или из поставки ФСБ.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_INVALID_FSB_CERT = "E_EMS_CRYPTO_DEVICE_TYPE_INVALID_FSB_CERT";
		/// <summary>
		/// Некорректный файл.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_INVALID_SUPPORT_CERT = "E_EMS_CRYPTO_DEVICE_TYPE_INVALID_SUPPORT_CERT";
		/// <summary>
		/// Лицензия криптоключа не найдена.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_LICENSE_NOT_FOUND";
		/// <summary>
		/// Пакет криптоключей не найден.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_PACKAGE_NOT_FOUND";
		/// <summary>
		/// Лицензия используется. Удаление запрещено.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_IS_USED = "E_EMS_CRYPTO_DEVICE_LICENSE_IS_USED";
		/// <summary>
		/// Нельзя удалить лицензию, которая немедленно распространяется на криптоключи.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_DELETE_ATTACHED = "E_EMS_CRYPTO_DEVICE_LICENSE_DELETE_ATTACHED";
		/// <summary>
		/// Для выбранного типа криптоключа лицензий не предполагается.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSES = "E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSES";
		/// <summary>
		/// Неуникальный серийный номер лицензии.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_NON_UNIQUE_NUMBER = "E_EMS_CRYPTO_DEVICE_LICENSE_NON_UNIQUE_NUMBER";
		/// <summary>
		/// Пустой серийный номер лицензии.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_EMPTY_NUMBER = "E_EMS_CRYPTO_DEVICE_LICENSE_EMPTY_NUMBER";
		/// <summary>
		/// Пакет криптоключей используется. Удаление запрещено.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_IS_USED = "E_EMS_CRYPTO_DEVICE_PACKAGE_IS_USED";
		/// <summary>
		/// Пакет криптоключей присоединен к другому пакету.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_IS_ATTACHED_TO_PKG = "E_EMS_CRYPTO_DEVICE_PACKAGE_IS_ATTACHED_TO_PKG";
		/// <summary>
		/// Пакет криптоключей не присоединен к другому пакету.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_IS_NOT_ATTACHED_TO_PKG = "E_EMS_CRYPTO_DEVICE_PACKAGE_IS_NOT_ATTACHED_TO_PKG";
		/// <summary>
		/// Неуникальный серийный номер пакета.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_NON_UNIQUE_NUMBER = "E_EMS_CRYPTO_DEVICE_PACKAGE_NON_UNIQUE_NUMBER";
		/// <summary>
		/// Неизвестный оригинальный серийный номер пакета.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_NUMBER = "E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_NUMBER";
		/// <summary>
		/// Пакет указанного типа не встречается.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_TYPE = "E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_TYPE";
		/// <summary>
		/// Оригинальный пакет был сам клоном.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_ORIGINAL_IS_COPY = "E_EMS_CRYPTO_DEVICE_PACKAGE_ORIGINAL_IS_COPY";
		/// <summary>
		/// Пустой серийный номер пакета.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_NUMBER = "E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_NUMBER";
		/// <summary>
		/// Пустой оригинальный серийный номер пакета.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_ORIGINAL_NUMBER = "E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_ORIGINAL_NUMBER";
		/// <summary>
		/// Серийный и оригинальный серийный номера равны.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_SELF_ORIGINAL_NUMBER = "E_EMS_CRYPTO_DEVICE_PACKAGE_SELF_ORIGINAL_NUMBER";
		/// <summary>
		/// Повторное клонирование пакета криптоключей.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_DOUBLE_CLONE = "E_EMS_CRYPTO_DEVICE_PACKAGE_DOUBLE_CLONE";
		/// <summary>
		/// Нельзя экспортировать пакет, присоединенный к другому пакету.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_EXPORT_ATTACHED = "E_EMS_CRYPTO_DEVICE_PACKAGE_EXPORT_ATTACHED";
		/// <summary>
		/// Лицензия у криптоключа уже есть.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_ALREADY_LICENSED = "E_EMS_CRYPTO_DEVICE_ALREADY_LICENSED";
		/// <summary>
		/// У криптоключа не может быть лицензии.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TYPE_NOT_USER_LICENSE = "E_EMS_CRYPTO_DEVICE_TYPE_NOT_USER_LICENSE";
		/// <summary>
		/// Лицензия у криптоключа отсутствует.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSED = "E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSED";
		/// <summary>
		/// Нельзя экспортировать лицензию, которая немедленно распространяется поверх других лицензий.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_EXPORT_ATTACHED = "E_EMS_CRYPTO_DEVICE_LICENSE_EXPORT_ATTACHED";
		/// <summary>
		/// Учетная запись заблокирована.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_DISABLED_USER = "E_EMS_CRYPTO_DEVICE_DISABLED_USER";
		/// <summary>
		/// Ответственный не найден.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_RESPONSIBLE_USER_IS_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_RESPONSIBLE_USER_IS_NOT_FOUND";
		/// <summary>
		/// Рабочее место заблокировано.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_DISABLED_WORKSTATION = "E_EMS_CRYPTO_DEVICE_DISABLED_WORKSTATION";
		/// <summary>
		/// Учетная запись системного устройства заблокирована.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_DISABLED_INSTALL_USER = "E_EMS_CRYPTO_DEVICE_DISABLED_INSTALL_USER";
		/// <summary>
		/// Учетная запись пакета заблокирована.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_DISABLED_USER = "E_EMS_CRYPTO_DEVICE_PACKAGE_DISABLED_USER";
		/// <summary>
		/// Учетная запись лицензии заблокирована.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_DISABLED_USER = "E_EMS_CRYPTO_DEVICE_LICENSE_DISABLED_USER";

		/// <summary>
		/// Переопределено описание лицензии.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_LICENSE_OVERRIDE = "E_EMS_CRYPTO_DEVICE_LICENSE_OVERRIDE";
		/// <summary>
		/// Переопределено описание пакета ключевых устройств.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_PACKAGE_OVERRIDE = "E_EMS_CRYPTO_DEVICE_PACKAGE_OVERRIDE";
		/// <summary>
		/// Переопределено описание рабочего места.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_WORKSTATION_OVERRIDE = "E_EMS_CRYPTO_DEVICE_WORKSTATION_OVERRIDE";
		/// <summary>
		/// Переопределено описание учетной записи для хранилищ устройств.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_INSTALL_USER_OVERRIDE = "E_EMS_CRYPTO_DEVICE_INSTALL_USER_OVERRIDE";
		
		/// <summary>
		/// Информация по ключу запроса сертификата не найдена.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_NOT_FOUND";
		/// <summary>
		/// Недопустимый статус информации по ключу запроса сертификата.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_INVALID_STATE = "E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_INVALID_STATE";
		/// <summary>
		/// Реестровая запись запроса сертификата не найдена.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_NOT_FOUND = "E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_NOT_FOUND";
		/// <summary>
		/// Недопустимый статус реестровой записи запроса сертификата.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_STATE = "E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_STATE";
		/// <summary>
		/// У указанного ключевого устройства не может быть ключевых документов.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_TOKEN_SPECIFIED = "E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_TOKEN_SPECIFIED";
		/// <summary>
		/// Токен уже используется другим криптоключом.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_TOKEN_ALREADY_HAS_CRYPTO_DEVICE = "E_EMS_CRYPTO_DEVICE_TOKEN_ALREADY_HAS_CRYPTO_DEVICE";

		/// <summary>
		/// Ошибка при получении количества записей в журнале событий CryptoToken.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_GETTOTALCRYPTOOBJECTEVENTLOG_COUNT = "E_EMS_CRYPTO_DEVICE_GETTOTALCRYPTOOBJECTEVENTLOG_COUNT";
		/// <summary>
		/// Превышение максимально возможного значения лицензии.
		/// </summary>
		public static readonly string E_EMS_CRYPTO_DEVICE_COUNT_LIMIT_EXCEEDED = "E_EMS_CRYPTO_DEVICE_COUNT_LIMIT_EXCEEDED";
	}
}
