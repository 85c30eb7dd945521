using System;
using System.Windows.Forms;

namespace MelmeLin.Client.UI.Extensibility.Controls
{
    /// <summary>
    /// Аргументы для события выбора учетных данных.
    /// </summary>
    public class SelectedCredentialsEventArgs : EventArgs
    {
        /// <summary>
        /// Выбранные учетные данные.
        /// </summary>
        public SelectedCredentials Credentials;

        /// <summary>
        /// Был ли сделан выбор двойным щелчком.
        /// </summary>
        public bool SelectedByDoubleClick;
    }
}
