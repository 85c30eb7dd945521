/*
 * Presents a CheckField as a single auto-sized checkbox in a new row of a TableLayoutPanel. The
 * checkbox name is built from the field id, which is how Update finds it again to copy its checked
 * state back into the field. Validate always returns true.
 */
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.UserInput;

namespace MelmeLin.Common.UI.UserInput
{
    internal class CheckFieldPresenter : BaseInputFieldPresenter
    {
        private const int CheckPadding = 3;
        private const int CheckMaxWidthDx = 10;

        public override bool IsPresentObject(InputField field)
        {
            // Compares exact runtime types, so a class derived from CheckField is not matched
            // here.
            return field.GetType() == typeof(CheckField);
        }

        public override Control Create(InputField field, TableLayoutPanel tableLayoutPanel)
        {
            var checkField = (CheckField)field;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The new row index is the old RowCount, read before the increment. With RowCount 2,
            // the checkbox goes into row 2 and RowCount becomes 3.
            var rowIndex = tableLayoutPanel.RowCount;
            tableLayoutPanel.RowCount += 1;

            var check = new CheckBox
                            {
                                Text = checkField.Caption, 
                                Checked=checkField.Checked,
                                Name=string.Format("checkBox{0}",field.Id),
                                Padding = new Padding(0,CheckPadding,2*CheckPadding,CheckPadding),
                                Margin=new Padding(5,0,0,0),
                                AutoSize = true,
                                Dock = DockStyle.None,
                                Anchor=AnchorStyles.Top | AnchorStyles.Left,
                                TextAlign = ContentAlignment.MiddleLeft
                            };
             // Limits the width to the panel width minus 2 × CheckMaxWidthDx, so a 300 pixel panel
             // allows 280. Limits the height to twice the checkbox height as it stands at this
             // point.
             check.MaximumSize = new Size(tableLayoutPanel.Width - 2 * CheckMaxWidthDx, 2 * check.Height);
             tableLayoutPanel.Controls.Add(check,0,rowIndex);
             return check;
        }

        public override void Update(InputField field, Control.ControlCollection collection)
        {
            var checkField = (CheckField)field;
            var checkBoxName = string.Format("checkBox{0}", checkField.Id);
            // Find searches child controls recursively. Indexing [0] throws if no control has this
            // name, so Create must already have run for this field inside the same control tree.
            var checkBox = (CheckBox)collection.Find(checkBoxName, true)[0];
            checkField.Checked = checkBox.Checked;
        }

        public override bool Validate(InputField field, Control.ControlCollection collection, ErrorProvider provider)
        {
            return true;
        }
    }
}
