using System;
using System.Text;
using SYRERIX.Common;
using MelmeLin.Common;

namespace MelmeLin.Client.Interfaces
{
    /// <summary>
    /// Информация о сообщениях, полученных с сервера.
    /// </summary>
    public class ExceptionInfo
    {
        /// <summary>
        /// Текстовое пояснение для ошибки в соответствии с языком пользовательского интерфейса (и словарями текстовых идентифкаторов сообщений).
        /// </summary>
        /// <param name="Messages">Словарь текстовых идентфиикаторов локализованных сообщений.</param>
        /// <param name="Error">Ошибка.</param>
        public static string Build(LocaleMessages Messages, Exception Error)
        {
            // Stays null for exceptions that are not EAPException, and then only the exception
            // message is used.
            string additionalSpecification = null;

            string errorDescription = Error.Message;

            // The localized text is looked up by exception type, ID and arguments.
            if ((Error as EAPException) != null)
            {
                EAPException eapException = Error as EAPException;
                additionalSpecification = Messages.GetString(Error.GetType(), eapException.ID, eapException.Args);
            }


            // With both parts present, the result is "description:specification"; otherwise "{0}
            // {1}" is used, so a missing part leaves a stray space, e.g. "Timeout " for a plain
            // exception.
            string message =
                string.Format((additionalSpecification != null && errorDescription != null)
                    ? "{0}:{1}"
                    : "{0} {1}", errorDescription, additionalSpecification);

            // Inner exceptions are appended recursively, separated by ";", e.g. "A:a;B " for an
            // EAPException wrapping a plain one.
            if (Error.InnerException != null)
            {
                message += ";";

                message += Build(Messages, Error.InnerException);
            }

            return message;
        }
    }
}
