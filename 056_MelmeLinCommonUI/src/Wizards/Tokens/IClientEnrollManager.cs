using MelmeLin.Admin.Interfaces.Actions;
using System.Windows.Forms;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// What an enrol extension may use from the running wizard: handler, context and parent window.
    /// </summary>
    public interface IClientEnrollManager
    {
        IWizardHandler WizardHandler { get; }

        TokenWizardContext WizardContext { get; }

        IWin32Window ParentForm { get; }

        /// <summary>
        /// Overload taking a TokenCommand; the string overload takes the command name.
        /// </summary>
        void OnShowCurrentState(TokenCommand command);

        /// <summary>
        /// Вывод на форму текущего состояния
        /// </summary>
        /// <param name="command">Наименование команды, выполняемой handler'ом</param>
        void OnShowCurrentState(string command);
    }
}
