/*
 * Collects field values and passwords from the user through modal dialogs owned by the parent
 * window. CollectFields and CollectPassword each pass an action to Helpers.InvokeAsync with the
 * parent cast to Form. The action shows the dialog and, only on OK, stores the dialog's fields or
 * a new password result in a local variable. The method then returns that variable.
 * CollectPassword is exposed through the RecievePassword delegate.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.UserInput;

namespace MelmeLin.Common.UI.UserInput
{
    public class DefaultFieldsCollector : BaseFieldsCollector, ICollectPassword
    {
        private readonly IWin32Window _parentWindow;
        public DefaultFieldsCollector(IWin32Window parentWindow)
        {
            _parentWindow = parentWindow;
            // Points the public delegate at this instance's dialog-based CollectPassword; the
            // public setter lets callers replace it.
            RecievePassword = CollectPassword;
        }


        protected override InputField[] CollectFields(string title, InputField[] fields)
        {
            // Stays null unless the action has run and the dialog closed with OK.
            InputField[] collectedFields = null;
            Helpers.InvokeAsync(_parentWindow as Form, new Action(() => 
            {
                using (var inputFieldsDialog = new InputFieldsDialog(title, fields))
                {
                    if (inputFieldsDialog.ShowDialog(_parentWindow) == DialogResult.OK)
                    {
                        // Copies the fields out of the dialog's view before the using block
                        // disposes the dialog.
                        collectedFields = inputFieldsDialog.View.Fields.ToArray();
                    }
                }    
            }));
            return collectedFields;
        }

        public CollectPasswordDelegate RecievePassword { get; set; }

        protected InputPasswordResult CollectPassword(InputPasswordDialogSettings passwordDialogSettings)
        {
            // Null is returned when the dialog is cancelled; on OK it holds the password and the
            // reset flag read from the dialog.
            InputPasswordResult result=null;
            Helpers.InvokeAsync(_parentWindow as Form, new Action(() =>
            {
                using (var passwordDialog = new InputPassworDialog(passwordDialogSettings))
                {
                    if (passwordDialog.ShowDialog(_parentWindow) == DialogResult.OK)
                    {
                        result = new InputPasswordResult
                                     {
                                         Password = passwordDialog.Password,
                                         NeedResetPassword=passwordDialog.NeedResetPassword
                                     };
                    }
                }
            }));
            return result;
        }
    }
}
