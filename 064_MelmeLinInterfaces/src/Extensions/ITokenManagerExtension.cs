using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Admin.Interfaces;

namespace MelmeLin.Interfaces.Extensions
{
    /// <summary>
    /// класс представляет расширение для  TokenManager-a
    /// обеспечивает интерфейс для выполнения действий по созданию, модификации, отзыву криптографических объектов
    /// в момент обработки запроса к серверу для хранилища пользователей 
    /// в методах Create\Update\Revoke\... IObjectActionsManager-a,
    /// (в контексте транзации)
    /// </summary>
    public interface ITokenManagerExtension
    {
        /// <summary>
        /// порядок вызова расширения
        /// </summary>
        int Order { get; }

        /// <summary>
        /// выполнение действия
        /// </summary>
        /// <param name="parameters">параметры выполнения действия</param>
        /// <remarks>
        /// расширение должно гарантировать не выбрасывать исключение в случае
        /// обработки ошибок на устройстве, assign, AbortObjectAction
        /// (в контексте транзации)
        /// </remarks>
        void Execute(TokenExtensionParams parameters);

        /// <summary>
        /// идентификатор типа для уведомления ошибки обработки токена
        /// </summary>
        /// <param name="parameters">параметры выполнения действия</param>
        /// <returns></returns>
        int GetErrorAlertMessageTypeId(TokenExtensionParams parameters);

        /// <summary>
        /// Категория события в журнале событий устройства
        /// </summary>
        string EventCategoryCode { get;}

        /// <summary>
        /// Критическая ошибка
        /// </summary>
        bool IsCritical { get;}
    }
}
