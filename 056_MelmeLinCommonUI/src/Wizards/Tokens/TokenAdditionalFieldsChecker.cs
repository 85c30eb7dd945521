/*
 * Validates optional extra input fields: entries with empty text are dropped, the remaining
 * validators run in order through HeavyTaskExecutor.RunSync until one fails, and a later callback
 * shows the failing entry's message and moves focus to its control. The callbacks share the
 * captured isValid flag and index i, and the message callback reads them to find the failing
 * entry.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.UI.HeavyTaskExecutors;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public static class TokenAdditionalFieldsChecker
    {
        /// <summary>
        /// Параметры проверки дополнительных полей
        /// </summary>
        public class CheckAdditionalFieldsParams
        {
            /// <summary>
            /// Values are set only in the constructor. ValidateFunc takes no arguments, so it must
            /// capture what it checks itself; Text only decides whether the check runs at all.
            /// </summary>
            private Control _textControl;
            private string _text;
            private Func<bool> _validateFunc;
            private string _errorMessage;

            /// <summary>
            /// Инициализирует экземпляр класса <see cref="CheckAdditionalFieldsParams"/>
            /// </summary>
            /// <param name="textControl">Контрол ввода поля</param>
            /// <param name="text">Значение поля</param>
            /// <param name="validateFunc">Проверочная функция</param>
            /// <param name="errorMessage">Сообщение об ошибке</param>
            public CheckAdditionalFieldsParams(Control textControl, string text, Func<bool> validateFunc, string errorMessage)
            {
                _textControl = textControl;
                _text = text;
                _validateFunc = validateFunc;
                _errorMessage = errorMessage;
            }

            /// <summary>
            /// Контрол ввода поля
            /// </summary>
            public Control TextControl
            {
                get { return _textControl; }
            }

            /// <summary>
            /// Значение поля
            /// </summary>
            public string Text
            {
                get { return _text; }
            }

            /// <summary>
            /// Проверочная функция
            /// </summary>
            public Func<bool> ValidateFunc
            {
                get { return _validateFunc; }
            }

            /// <summary>
            /// Сообщение об ошибке
            /// </summary>
            public string ErrorMessage
            {
                get { return _errorMessage; }
            }
        }

        /// <summary>
        /// Осуществляет проверку дополнительных полей
        /// </summary>       
        /// <param name="additionalFields">Параметры проверок</param>
        /// <param name="control">Контрол-владелец для вывода ошибок</param>
        /// <param name="caption">Заголовок окна ошибки</param>      
        /// <returns>True, если проверки завершены успешно</returns>
        public static bool Check(CheckAdditionalFieldsParams[] additionalFields, Control control, string caption)
        {
            // Null or empty text means the field was left blank, so its check is skipped; for
            // example, entries with texts "", "a" and "b" leave two to check.
            additionalFields = additionalFields.Where(x => !string.IsNullOrEmpty(x.Text)).ToArray();

            bool isValid = true;
            // i is declared outside the loop so that after a break it still points at the failing
            // entry; validators returning true, false, true stop with i = 1.
            int i = 0;

            new HeavyTaskExecutor().RunSync(control, delegate()
            {
                for (i = 0; i < additionalFields.Length; i++)
                {
                    // Each result overwrites isValid, so after a full pass the last value, true,
                    // remains; with no entries isValid stays true.
                    isValid = additionalFields[i].ValidateFunc();

                    if (isValid == false)
                        break;
                }
            },
                delegate()
                {
                    // i is only meaningful when isValid is false, because after a full pass it
                    // equals Length.
                    if (!isValid)
                    {
                        MessageBox.Show(control,
                            additionalFields[i].ErrorMessage, caption, MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        if (additionalFields[i].TextControl != null)
                        {
                            additionalFields[i].TextControl.Focus();
                            // Only text box controls get their contents selected; other controls
                            // just receive focus.
                            var textBoxBase = additionalFields[i].TextControl as TextBoxBase;
                            if (textBoxBase != null)
                            {
                                textBoxBase.SelectAll();
                            }
                        }
                    }
                },
                delegate()
                {
                    // This callback and the exception callback both force a false result without
                    // showing any message.
                    isValid = false;
                },
                delegate(Exception exc)
                {
                    isValid = false;
                });

            // Returns whatever value the callbacks left in isValid.
            return isValid;
        }
    }
}
