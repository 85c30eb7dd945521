/*
 * Lets callers pass any object holding bookmark data: BookmarkValue.GetBookmarks extracts the
 * values, then the manager's own MakeDocument overload builds the document.
 */
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Interfaces.Extensions
{
    public static class IPrintingManagerExtension
    {
        public static string MakeDocument(this IPrintingManager printingManager, int printTemplateId, object bookmarkContainer)
        {
            var values = BookmarkValue.GetBookmarks(bookmarkContainer);
            return printingManager.MakeDocument(printTemplateId, values);
        }
    }
}
