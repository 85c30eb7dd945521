using MelmeLin.Admin.Interfaces.Entities.Printing;
using System.Windows.Forms;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Интерфейс для печати.
    /// </summary>
    public interface IPrintingHelper
    {
        /// <summary>
        /// Печать rtf-документа.
        /// </summary>
        /// <param name="rtfText">Содержимое печатаемого документа.</param>
        void PrintDocument(string rtfText);

        /// <summary>
        /// Просмотр rtf-документа.
        /// </summary>
        /// <param name="rtfText">Содержимое печатаемого документа.</param>
        /// <param name="owner">Родительске окно.</param>
        void PrintPreviewDocument(string rtfText, IWin32Window owner);

        /// <summary>
        /// Предзагрузка печати.
        /// </summary>
        /// <param name="document">Печатаемый документ.</param>
        /// <param name="owner">Родительске окно.</param>
        /// <param name="forcePrint">Состояние поля 'Печатать принудительно'.</param>
        void PrintDocumentWithErrorHandling(PrintingDocument document, IWin32Window owner, bool forcePrint = false);

        /// <summary>
        /// Проверка содержимого печатаемого документа на наличие закладок.
        /// </summary>
        /// <param name="rtfText">Содержимое печатаемого документа.</param>
        /// <returns>true-если закладки существуют, false-если закладок нет.</returns>
        bool IsBookmarksExist(string rtfText);

    }
}
