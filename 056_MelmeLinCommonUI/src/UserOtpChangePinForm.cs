/*
 * Plain data holders for one current-PIN field: one type describes its texts and a delegate that
 * reads a token applet's PIN status, and the other groups the form controls that show that field.
 */
using System;
using System.Windows.Forms;

using SYRERIX.Common.UI;

using MelmeLin.Common.UI;
using MelmeLin.CryptoCore.Model;

namespace MelmeLin.Common.UI
{
    public class CurrentPinDescriptor
    {
        public string Text { get; set; }
        public string IncorrectValueMessage { get; set; }
        public string EmptyValueMessage { get; set; }
        public string CheckCaption { get; set; }
        /// <summary>
        /// Maps a token applet to its PIN status; it is null until a caller assigns it, so invoking
        /// it unset throws.
        /// </summary>
        public Func<Tokens.ITokenApplet, AuthenticatorStatus> GetPinStatusAction { get; set; }

        public string PinStatusFormat { get; set; }

        public string PinStatusNotSet { get; set; }
        public string PinStatusError { get; set; }
        public string PinStatusIsLocked { get; set; }
    }

    public class CurrentPinControl
    {
        public CurrentPinDescriptor Descriptior { get; set; }
        public TextBox TextBox { get; set; }
        public Label Hint { get; set; }
        public Label Status { get; set; }
    }
}
