/*
 * A wizard context that holds the document to be printed.
 */
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Common.UI.Wizards
{
    public interface IPrintingWizardContext
    {
        PrintingDocument PrintingDocument { get; set; }
    }
}
