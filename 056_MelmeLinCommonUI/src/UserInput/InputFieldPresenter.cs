/*
 * Presents a plain InputField as two rows of a TableLayoutPanel: a caption label, and below it a
 * text box sized to the panel width. Controls are named "label" or "textBox" followed by the field
 * id. Update and Validate use that name to find the text box again. Update copies its text into
 * field.Value; Validate flags an empty required value through an ErrorProvider.
 */
using System.Drawing;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.UserInput
{
    internal class InputFieldPresenter : BaseInputFieldPresenter
    {
        /// <summary>
        /// Localized message the ErrorProvider shows for an empty required value. It is read from
        /// Messages once, when the static field is initialised.
        /// </summary>
        public static readonly string EmptyValueError= Messages.InputFieldPresenter_EmptyValue;

        private const int LabelPadding = 3;
        private const int LabelMaxWidthDx = 10;

        public override bool IsPresentObject(InputField field)
        {
            // Matches only fields whose runtime type is exactly InputField; derived types are not
            // matched here.
            return field.GetType() == typeof(InputField);
        }

        public override Control Create(InputField field, TableLayoutPanel tableLayoutPanel)
        {

            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            var rowIndex = tableLayoutPanel.RowCount;
            // Reserves two rows at once: rowIndex for the label and rowIndex + 1 for the text box.
            // With RowCount 4, they go to rows 4 and 5 and RowCount becomes 6.
            tableLayoutPanel.RowCount += 2;

            var label = new Label
                            {
                                Text=field.Caption,
                                Name=string.Format("label{0}",field.Id),
                                Padding = new Padding(0,LabelPadding,2*LabelPadding,LabelPadding),
                                Margin=new Padding(5,0,0,0),
                                AutoSize = true,
                                Dock = DockStyle.None,
                                Anchor=AnchorStyles.Top | AnchorStyles.Left,
                                TextAlign = ContentAlignment.MiddleLeft
                            };
            // Lets long captions wrap inside the panel width minus 20 pixels, so a 300 pixel panel
            // allows 280. Height is capped at twice the label height at this point.
            label.MaximumSize = new Size(tableLayoutPanel.Width - 2 * LabelMaxWidthDx, 2 * label.Height);
            tableLayoutPanel.Controls.Add(label, 0, rowIndex);

            // A second AutoSize row style, matching the second reserved row that holds the text
            // box.
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // The text box spans the panel width minus LabelMaxWidthDx (290 in a 300 pixel panel).
            // The left and right anchors then keep it stretched as the panel resizes.
            var textBox = new TextBox
                              {
                                  Text = field.Value,
                                  Name=string.Format("textBox{0}",field.Id),
                                  ReadOnly=field.ReadOnly,
                                  MaxLength = field.MaxLength,
                                  AutoSize = true,
                                  Dock = DockStyle.None,
                                  Margin=new Padding(5,0,0,0),
                                  Anchor=AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                                  UseSystemPasswordChar = field.UsePasswordChar,
                                  Width = tableLayoutPanel.Width - LabelMaxWidthDx
                              };
            tableLayoutPanel.Controls.Add(textBox, 0, rowIndex+1);
            return textBox;
        }

        public override void Update(InputField field, Control.ControlCollection collection)
        {
            var textBoxName = string.Format("textBox{0}", field.Id);
            var textBox = (TextBox)collection.Find(textBoxName, true)[0];
            field.Value = textBox.Text;
        }

        public override bool Validate(InputField field, Control.ControlCollection collection, ErrorProvider provider)
        {
            var textBoxName = string.Format("textBox{0}", field.Id);
            var textBox = (TextBox)collection.Find(textBoxName, true)[0];
            // An empty or whitespace-only value fails only if the field does not allow empty
            // values and the box is enabled. A ReadOnly box is still enabled, so it is still
            // checked.
            if (!field.AllowEmpty && string.IsNullOrWhiteSpace(textBox.Text) && textBox.Enabled)
            {
                provider.SetError(textBox, EmptyValueError);
                return false;
            }
            return true;
        }
    }
}
