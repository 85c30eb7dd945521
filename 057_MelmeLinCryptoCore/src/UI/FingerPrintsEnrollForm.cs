/*
 * Adapts an adapter-layer enrollment form to the MelmeLin.Common.Bio dialog interfaces. It
 * forwards the template list, the current template, ShowDialog and Dispose to the wrapped form.
 */
using System.Windows.Forms;
using  CryptoCoreBio = MelmeLin.Common.Bio;
using CAPIAdapter = MelmeLin.CAPI.Adapter.UI;

namespace MelmeLin.CryptoCore.UI
{
    public class FingerPrintsEnrollForm : CryptoCoreBio.IFingerPrintsEnrollForm, CryptoCoreBio.IDialog
    {
        private readonly CAPIAdapter.FingerPrintsEnrollForm internalForm;
        public FingerPrintsEnrollForm(CAPIAdapter.FingerPrintsEnrollForm form)
        {
            internalForm = form;
        }

        public CryptoCoreBio.IEnrollTemplate[] EnrollTemplates
        {
            get { return internalForm.EnrollTemplates; }
            // Writes through to the wrapped form, so the assigned array is the one the adapter
            // form holds.
            set { internalForm.EnrollTemplates = value; }
        }

        public CryptoCoreBio.IEnrollTemplate CurrentTemplate { get { return internalForm.CurrentTemplate; } }

        public DialogResult ShowDialog(IWin32Window window)
        {
            return internalForm.ShowDialog(window);
        }

        public void Dispose()
        {
            // The constructor argument is stored unchecked, so Dispose skips a null form.
            if (internalForm != null)
                internalForm.Dispose();
        }
    }
}
