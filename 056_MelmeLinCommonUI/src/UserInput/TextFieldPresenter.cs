/*
 * Presents a TextField as a caption only: one label in a new AutoSize row, coloured with the
 * field's Color and named "textLabel" followed by the field id. There is no input control, so
 * Update copies nothing back and Validate always returns true.
 */
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.UserInput
{
    internal class TextFieldPresenter : BaseInputFieldPresenter
    {
        private const int LabelPadding = 3;
        private const int LabelMaxWidthDx = 10;

        public override bool IsPresentObject(InputField field)
        {
            // Compares exact runtime types, so only TextField itself is matched, not subclasses.
            return field.GetType() == typeof(TextField);
        }

        public override Control Create(InputField field, TableLayoutPanel tableLayoutPanel)
        {
            var textField = (TextField)field;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            var rowIndex = tableLayoutPanel.RowCount;
            // One row per text field; the label goes into the index the old RowCount gave.
            tableLayoutPanel.RowCount += 1;

            var label = new Label
            {
                Text = textField.Caption,
                ForeColor = textField.Color,
                Name = string.Format("textLabel{0}", field.Id),
                Padding = new Padding(0, LabelPadding, 2 * LabelPadding, LabelPadding),
                Margin = new Padding(5, 0, 0, 0),
                AutoSize = true,
                Dock = DockStyle.None,
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                TextAlign = ContentAlignment.MiddleLeft
            };
            // Lets captions wrap within the panel width minus 2 × LabelMaxWidthDx (20 pixels).
            // Height is capped at twice the label height as it stands at this point.
            label.MaximumSize = new Size(tableLayoutPanel.Width - 2 * LabelMaxWidthDx, 2 * label.Height);
            tableLayoutPanel.Controls.Add(label, 0, rowIndex);
            return label;
        }

        /// <summary>
        /// Leaves the field unchanged, since a label holds no value the user can edit.
        /// </summary>
        public override void Update(InputField field, Control.ControlCollection collection)
        {
        }

        public override bool Validate(InputField field, Control.ControlCollection collection, ErrorProvider provider)
        {
            return true;
        }
    }
}
