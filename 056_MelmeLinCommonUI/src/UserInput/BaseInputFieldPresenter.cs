/*
 * Sets the contract for a presenter that handles one kind of InputField: say whether it applies to
 * a field, build its controls in a table layout, copy edited values back, and validate them.
 */
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.UserInput;

namespace MelmeLin.Common.UI.UserInput
{
    internal abstract class BaseInputFieldPresenter
    {
        public abstract bool IsPresentObject(InputField field);

        public abstract Control Create(InputField field, TableLayoutPanel parentCollection);

        public abstract void Update(InputField field, Control.ControlCollection collection);

        public abstract bool Validate(InputField field, Control.ControlCollection collection, ErrorProvider provider);
    }
}
