/*
 * Dialog that hosts a container picker in panel1 and returns its path. The picker is made on Load
 * by the overridable CreateContainerPicker. Its PathSelected event drives the path label and the
 * OK button. OK closes with DialogResult.OK only after OnValidate finds a selected path.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Controls.ContainerPicker
{
	public partial class FrmContainerPicker : Form
	{
        private readonly GetContainersDelegate _getContainersDelegate;

        public FrmContainerPicker()
        {
            InitializeComponent();
        }

        public FrmContainerPicker(GetContainersDelegate getContainersDelegate)
            : this()
        {
            _getContainersDelegate = getContainersDelegate;
        }

        /// <summary>
        /// Without a delegate the picker's GetContainers stays null, so the picker shows only its
        /// error node.
        /// </summary>
        public virtual IContainerPicker CreateContainerPicker()
        {
            var picker = new ContainerPicker();
            if (_getContainersDelegate != null)
                picker.GetContainers = _getContainersDelegate;
            return picker;
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!OnValidate())
				return;
			DialogResult = DialogResult.OK;
			Close();
		}

		public string SelectedPath
		{
			get { return _picker.SelectedPath; }
		}


		/// <summary>
		/// An empty or null path shows the invalid-container message and disables OK.
		/// </summary>
		private void activeDirectoryPicker1_PathSelected(string path)
		{
			_txbPath.Text = !string.IsNullOrEmpty(path) ? path : Messages.FrmContainerPicker_Invalid_Container;
			btnOK.Enabled = !string.IsNullOrEmpty(path);
		}

		/// <summary>
		/// Валидация введенных значений
		/// </summary>
		/// <returns>Результат валидации</returns>
		public bool OnValidate()
		{
			// Only null is rejected here; the picker returns null for no selection and for nodes
			// whose load failed.
			if (_picker.SelectedPath == null)
			{
				MessageBox.Show(this, Messages.FrmContainerPicker_No_Container_Selected, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			return true;
		}

		private IContainerPicker _picker;

		private void FrmActiveDirectoryPicker_Load(object sender, EventArgs e)
		{
			_picker = CreateContainerPicker();
			// Subscribed before the control joins panel1, so the reports the picker makes during
			// its own Load reach the form.
			_picker.PathSelected += activeDirectoryPicker1_PathSelected;
			btnOK.Enabled = _picker != null && !string.IsNullOrEmpty(_picker.SelectedPath);
			var control = _picker as Control;
			if (control != null)
			{
				panel1.Controls.Add(control);
				control.Dock = DockStyle.Fill;
				control.Focus();
			}
		}

    }
}
