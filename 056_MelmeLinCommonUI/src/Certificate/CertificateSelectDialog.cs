/*
 * Lists certificates supplied by OnCertificatesRequested subscribers in a grid bound to
 * CertificateInfo, and lets the user pick one row or, in multi-select mode, tick several check
 * boxes. Loading is deferred until after the Load event, fetches the list through
 * HeavyTaskExecutor, binds it, then re-ticks rows whose thumbprints are remembered in
 * _selectedThumbprints. Refresh first saves the current ticks as thumbprints, because reloading
 * clears the grid. The OK button is disabled during each load and is enabled only once a row is
 * selected (single mode) or at least one box is ticked (multi mode).
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;

#endregion

namespace MelmeLin.Common.UI.Certificate
{
    public partial class CertificateSelectDialog : Form
    {
        private readonly bool _allowMultiSelect;
		/// <summary>
		/// Thumbprints ticked on each load; starts from the constructor argument and is replaced by
		/// the current ticks on Refresh.
		/// </summary>
		private string[] _selectedThumbprints;
        private readonly ITokenService _tokenService;
        private readonly ICryptoService _cryptoService;
        private readonly string[] _oidsFilter;
        private readonly StoreLocation _storeLocation;

        /// <summary>
        /// Handlers are chained with Delegate.Combine, so with several subscribers the call returns
        /// only the last handler's array.
        /// </summary>
        private GetCertificatesDelegate _certificatesRequested;
        public event GetCertificatesDelegate OnCertificatesRequested
        {
            add { _certificatesRequested = (GetCertificatesDelegate)Delegate.Combine(_certificatesRequested, value); }
            remove { _certificatesRequested = (GetCertificatesDelegate)Delegate.Remove(_certificatesRequested, value); }
        }

        [Trace(EntryExit=false )]
        public CertificateSelectDialog()
        {
            InitializeComponent();

            // Outside design mode this constructor always throws, so callers must use the
            // title/caption overload.
            if (!DesignMode)
            {
                throw new InvalidOperationException("Do not use default (empty) constructor!");
            }
        }

        [Trace(EntryExit = false)]
        public CertificateInfo SelectedCertificate
        {
            get
            {
                // The grid has MultiSelect off, so at most one row is selected; no selection
                // yields null.
                return 
                    (gvCertificates.SelectedRows.Count == 1)
                        ? (CertificateInfo)gvCertificates.SelectedRows[0].DataBoundItem
                        : null;
            }
        }

        [Trace(EntryExit = false)]
        public CertificateInfo[] MultiSelectedCertificates
        {
            get
            {
                var selected = new List<CertificateInfo>();

                foreach (DataGridViewRow row in gvCertificates.Rows)
                {
                    var cert = row.DataBoundItem as CertificateInfo;

                    // A check cell that was never set holds no bool and counts as unticked.
                    if (cert != null &&
                        row.Cells[IsSelectedColumn.Index].Value is bool &&
                        ((bool)row.Cells[IsSelectedColumn.Index].Value))
                        selected.Add(cert);
                }

                return selected.ToArray();
            }
        }

        [Trace(ExitMessage = true)]
        public CertificateSelectDialog(string title, string caption,
            bool allowMultiSelect = false, string[] selectedThumbprints = null)
        {
            Helpers.CheckNull(title, "Title");
            Helpers.CheckNull(caption, "Caption");

            InitializeComponent();

            lTitle.Text = title;
            lCaption.Text = caption;

            // fill fields
            _allowMultiSelect = allowMultiSelect;
			// A null argument becomes an empty array so the Any lookup in
			// RestoreMultiSelectedCertificates needs no null check.
			_selectedThumbprints = selectedThumbprints ?? new string[0];

            // In single mode the check column is hidden and the choice follows row selection
            // instead.
            IsSelectedColumn.Visible = _allowMultiSelect;

            // change title
            Text = _allowMultiSelect
                       ? Localization.Messages.CertificateSelectDialog_MultipleCertificateTitle
                       : Localization.Messages.CertificateSelectDialog_SingleCertificateTitle;
        }

        [Trace]
        private void UpdateCertificates()
        {
            // Clearing the binding first leaves the grid empty and OK unusable while the new list
            // is fetched.
            certificateInfoBindingSource.DataSource = null;
            buttonOK.Enabled = false;

            CertificateInfo[] certificates = null;

            // The first delegate asks the subscribers for certificates; with none attached,
            // certificates stays null and the grid is bound to nothing. The second delegate binds
            // the result.
            var exec = new HeavyTaskExecutor(500, 60000, Localization.Messages.CertificateSelectDialog_GettingCertificateList, null, false);
            exec.RunSync(this, delegate
                                   {
                                       if (_certificatesRequested != null)
                                       {
                                           certificates = _certificatesRequested();
                                       }
                                   }, delegate
                                          {
                                              certificateInfoBindingSource.DataSource = certificates;
                                              // Must run after binding, because it walks the rows
                                              // that binding creates.
                                              RestoreMultiSelectedCertificates();
                                          },
                         null, null);
        }

        [Trace]
        private void CertificateSelectDialog_Load(object sender, EventArgs e)
        {
            // Posting the load lets the form finish showing before the certificate fetch starts.
            BeginInvoke((MethodInvoker)UpdateCertificates);
        }

        [Trace]
        private void gridViewCertificates_SelectionChanged(object sender, EventArgs e)
        {
            if (! _allowMultiSelect)
			{
                buttonOK.Enabled = (SelectedCertificate != null);
			}
        }

        [Trace]
        private void gvCertificates_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_allowMultiSelect)
			{
                // Recounts ticked rows on every check change, so unticking the last box disables
                // OK again.
                buttonOK.Enabled = MultiSelectedCertificates.Any();
			}
        }

        [Trace]
        private void gvCertificates_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A clicked check box stays dirty until committed; committing at once raises
            // CellValueChanged immediately, so OK updates on the click rather than when the cell
            // loses focus.
            if (gvCertificates.IsCurrentCellDirty)
            {
                gvCertificates.CommitEdit(DataGridViewDataErrorContexts.Commit); 
            }
        }

        [Trace]
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Ticks are saved before the reload because UpdateCertificates clears the data source
            // and the check values with it.
            SaveMultiSelectedCertificates();

            UpdateCertificates();
        }

        [Trace]
        private void btnShowCert_Click(object sender, EventArgs e)
        {
            if (gvCertificates.SelectedRows.Count == 1)
            {
                var ci = (gvCertificates.SelectedRows[0].DataBoundItem) as CertificateInfo;

                if (ci != null && ci.Certificate != null)
                    X509Certificate2UI.DisplayCertificate(ci.Certificate, Handle);
            }
        }

        [Trace]
        private void gvCertificates_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-clicks on the check column only toggle the box, and RowIndex -1 is the header
            // row, so both are skipped.
            if (e.ColumnIndex != IsSelectedColumn.Index &&
                (e.RowIndex >= 0 && gvCertificates.RowCount > e.RowIndex))
            {
                var ci = (gvCertificates.Rows[e.RowIndex].DataBoundItem) as CertificateInfo;

                if (ci != null && ci.Certificate != null)
                    X509Certificate2UI.DisplayCertificate(ci.Certificate, Handle);
            }
        }

        [Trace]
        private void RestoreMultiSelectedCertificates()
        {
            if (_allowMultiSelect)
            {
                foreach (DataGridViewRow row in gvCertificates.Rows)
                {
                    var cert = row.DataBoundItem as CertificateInfo;

                    if (cert != null)
                    {
                        // Each row is set explicitly: true if any saved thumbprint matches
                        // ignoring case (saved "AB12" ticks a row with "ab12"), otherwise false.
                        row.Cells[IsSelectedColumn.Index].Value =
                            _selectedThumbprints.Any(x => x.Equals(cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase));
                    }
                }
            }
        }

        [Trace]
		private void SaveMultiSelectedCertificates()
        {
			if (_allowMultiSelect)
			{
                // Only ticks currently in the grid survive, so a constructor thumbprint with no
                // matching row is dropped at the first Refresh.
                _selectedThumbprints = MultiSelectedCertificates.Select(x => x.Thumbprint).ToArray();
            }
        }

        [Trace]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
