/*
 * Plain property bag for the text a PIN dialog shows; it holds no logic, and each string stays
 * null until a caller sets it.
 */
using System.Windows.Forms;

using MelmeLin.Common;

namespace MelmeLin.Common.UI
{
    public class PinDlgMessages
    {
        public string Caption { get; set; }
        public string Header { get; set; }
        public string PinText { get; set; }
        public string PinConfirmText { get; set; }
        public string PinRequirementsFormat { get; set; }
        public string PinRequirementsDefault { get; set; }
        public string CheckCaption { get; set; }
        public string PinReconfirm { get; set; }
        public string IncorrectPin { get; set; }
    }
}
