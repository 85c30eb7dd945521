using System;
using System.Windows.Forms;

namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Интерфейс диалога модального окна
    /// </summary>
    public interface IDialog : IDisposable
    {
        /// <summary>
        /// Метод показа формы
        /// </summary>
        /// <param name="owner">владелец</param>
        /// <returns>результат выполнения формы</returns>
        DialogResult ShowDialog(IWin32Window owner);
    }
}
