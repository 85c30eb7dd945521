/*
 * Adapts an adapter-layer authentication form to the MelmeLin.Common.Bio dialog interfaces. It
 * forwards ShowDialog, Dispose, the match templates and the PIN straight to the wrapped form.
 */
using System.Windows.Forms;
using CryptoCoreBio = MelmeLin.Common.Bio;
using CAPIAdapter = MelmeLin.CAPI.Adapter.UI;

namespace MelmeLin.CryptoCore.UI
{
    public class FingerPrintsAuthForm : CryptoCoreBio.IFingerPrintsAuthForm, CryptoCoreBio.IDialog
    {
        private readonly CAPIAdapter.FingerPrintsAuthForm internalForm;
        public FingerPrintsAuthForm(CAPIAdapter.FingerPrintsAuthForm form)
        {
            internalForm = form;
        }

        public CryptoCoreBio.IMatchTemplate[] MatchTemplates { get{return internalForm.MatchTemplates;} }
        public string Pin { get { return internalForm.Pin; } }

        public DialogResult ShowDialog(IWin32Window window)
        {
            return internalForm.ShowDialog(window);
        }

        public void Dispose()
        {
            // The wrapped form is taken from the constructor argument without a check, so Dispose
            // skips it when it is null.
            if (internalForm != null)
                internalForm.Dispose();
        }
    }
}
