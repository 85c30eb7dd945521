/*
 * Builds a form from server-supplied input fields. InputFieldsView asks each field's presenter to
 * create its controls in a two-column table, and on OK it validates every field before writing any
 * value back. A field's presenter is the first of the check, text and general input presenters
 * that claims it, so the order of that list settles overlaps. A field that no presenter claims
 * gets no controls and is skipped. InputPassworDialog is a separate fixed form whose results are
 * read after it closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.UserInput;

namespace MelmeLin.Common.UI.UserInput
{
    /// <summary>
    /// The fields a server command asks for, each shown by the presenter of its type.
    /// </summary>
    public class InputFieldsView
    {
        /// <summary>
        /// Static and shared by every view; GetPresenter scans it in this order.
        /// </summary>
        private static readonly BaseInputFieldPresenter[] Presenters =
            { new CheckFieldPresenter(), new TextFieldPresenter(), new InputFieldPresenter() };

        private readonly TableLayoutPanel m_Panel;
        private readonly ErrorProvider m_ErrorProvider;

        public InputFieldsView(InputField[] fields, TableLayoutPanel panel, ErrorProvider errorProvider)
        {
            // A null field array gives an empty view. The list is a copy, so later changes to the
            // array are not seen.
            Fields = new List<InputField>(fields ?? new InputField[0]);
            m_Panel = panel;
            m_ErrorProvider = errorProvider;
            foreach (var field in Fields)
            {
                var presenter = GetPresenter(field);
                if (presenter != null)
                    presenter.Create(field, m_Panel);
            }
        }

        public List<InputField> Fields { get; private set; }

        /// <summary>Checks every field and, when all are valid, takes the values into the fields.</summary>
        public bool Apply()
        {
            bool valid = true;
            // Every field is validated even after one fails, so the error provider marks all
            // invalid fields at once.
            foreach (var field in Fields)
            {
                var presenter = GetPresenter(field);
                if (presenter != null && !presenter.Validate(field, m_Panel.Controls, m_ErrorProvider))
                    valid = false;
            }
            if (!valid)
                return false;
            // Values are written only after every field passes, so a failed OK leaves all fields
            // unchanged.
            foreach (var field in Fields)
            {
                var presenter = GetPresenter(field);
                if (presenter != null)
                    presenter.Update(field, m_Panel.Controls);
            }
            return true;
        }

        private static BaseInputFieldPresenter GetPresenter(InputField field)
        {
            return Presenters.FirstOrDefault(p => p.IsPresentObject(field));
        }
    }

    public class InputFieldsDialog : Form
    {
        private TableLayoutPanel tableLayoutPanel;
        private ErrorProvider errorProvider;
        private Button buttonOK;
        private Button buttonCancel;

        public InputFieldsDialog(string title, InputField[] fields)
        {
            InitializeComponent();
            Text = title;
            View = new InputFieldsView(fields, tableLayoutPanel, errorProvider);
        }

        public InputFieldsView View { get; private set; }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // None keeps the dialog open when validation fails.
            DialogResult = View.Apply() ? DialogResult.OK : DialogResult.None;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.errorProvider = new ErrorProvider();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.AutoScroll = true;
            this.tableLayoutPanel.SetBounds(12, 12, 360, 200);
            this.buttonOK.SetBounds(216, 222, 75, 23);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            this.buttonCancel.SetBounds(297, 222, 75, 23);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 257);
            this.Controls.AddRange(new Control[] { this.tableLayoutPanel, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputFieldsDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Asks for a password the server needs; it may offer to reset the password instead.
    /// </summary>
    public class InputPassworDialog : Form
    {
        private Label labelInformation;
        private Label labelServerError;
        private TextBox textBoxPassword;
        private CheckBox checkBoxReset;
        private Button buttonOK;
        private Button buttonCancel;

        public InputPassworDialog(InputPasswordDialogSettings settings)
        {
            InitializeComponent();
            Text = settings.Title;
            labelInformation.Text = settings.Information;
            labelServerError.Text = settings.ServerError;
            checkBoxReset.Visible = settings.CanResetPassword;
            checkBoxReset.Checked = settings.ResetChecked;
            checkBoxReset.Text = settings.ResetConfirmMessage;
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
        }

        public bool NeedResetPassword
        {
            // A reset counts only when the checkbox was shown. With CanResetPassword false and
            // ResetChecked true, the box is checked but hidden, and this reads false.
            get { return checkBoxReset.Visible && checkBoxReset.Checked; }
        }

        private void InitializeComponent()
        {
            this.labelInformation = new Label();
            this.labelServerError = new Label();
            this.textBoxPassword = new TextBox();
            this.checkBoxReset = new CheckBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.labelInformation.SetBounds(12, 12, 300, 40);
            this.labelInformation.Name = "labelInformation";
            this.labelServerError.SetBounds(12, 56, 300, 20);
            this.labelServerError.Name = "labelServerError";
            this.labelServerError.ForeColor = System.Drawing.Color.Red;
            this.textBoxPassword.SetBounds(12, 80, 300, 20);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.checkBoxReset.SetBounds(12, 106, 300, 20);
            this.checkBoxReset.Name = "checkBoxReset";
            this.buttonOK.SetBounds(156, 134, 75, 23);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonCancel.SetBounds(237, 134, 75, 23);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(324, 169);
            this.Controls.AddRange(new Control[] { this.labelInformation, this.labelServerError, this.textBoxPassword, this.checkBoxReset, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputPassworDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
