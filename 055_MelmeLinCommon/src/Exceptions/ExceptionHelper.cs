using System;
using System.ServiceModel;
using System.Windows.Forms;
using SYRERIX.Common.Net35Extensions;
using SYRERIX.Common.Net35Extensions.UI;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Содержит вспомогательные функции для обработки исключений.
    /// </summary>
    public class ExceptionHelper
    {
        /// <summary>
        /// Выводит сообщение об ошибке с помощью класса ErrorMessageBox.
        /// Выполняет дополнительную обработку отдельных исключений
        /// и оборачивает их класс EAPLocaleException. Для всех исключений кроме
        /// всех остальных обработчиков вызывается показ ErrorMessageBox.Show.
        /// </summary>
        /// <param name="owner">Форма, для которой показывается окно ошибки (владелец окна).</param>
        /// <param name="error">Показываемое исключение.</param>
        /// <param name="text">Текст окна.</param>
        /// <param name="caption">Заголовок окна.</param>
        /// <param name="buttons">Кнопка для выбора пользователем.</param>
        /// <param name="icon">Значок, который появляется в окне сообщения.</param>
        public static void ShowError(IWin32Window owner, Exception error, string text,
            string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Collects the error to show and whether the generic connection handling below still
            // applies; eapError replaces the original error only when a special case built one.
            Exception showError = null;
            bool defaultError = true;
            EAPException eapError = null;

            // A service fault with detail already carries a message meant for the user, so it
            // skips the connection-error wrapping and is shown as it is.
            if (error is FaultException<ServiceExceptionDetail>)
            {
                // Эта ошибка для нас прозрачна
                defaultError = false;
            }
            else if (error is CommunicationException && 
                error.InnerException is QuotaExceededException)
            {
                // A quota overflow also arrives as a CommunicationException, so it is singled out
                // here before the generic branch would report it as a connection failure.
                defaultError = false;
                eapError = new EAPLocaleException("E_EAP_QUOTA_EXCEEDED", error);
            }
            
            if (defaultError)
            {
                // Any other communication failure or timeout is shown as one localized connection
                // error with the original as its inner exception, and the method returns so no
                // second dialog appears.
                if (error is CommunicationException ||
                    error is TimeoutException)
                {
                    EAPLocaleException localeError = new EAPLocaleException(
                        "E_EAP_CLIENT_CONN_ERROR", error);

                    ErrorMessageBox2.Show(owner, localeError, text,
                        caption, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }
            }

            
            // The dialog always uses OK and the error icon, whatever buttons and icon the caller
            // passed.
            showError = eapError ?? error;

            if (showError != null)
            {
                ErrorMessageBox2.Show(owner, showError, text,
                    caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
