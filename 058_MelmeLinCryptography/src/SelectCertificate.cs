/*
 * Modal dialog that gathers certificates from every supplied crypto plugin into a grid and lets
 * the user pick one. Each refresh asks each plugin for a new provider, wraps every returned
 * certificate with that provider's name and the plugin's id, then rebinds the grid. A refresh runs
 * when the form is first shown, when Refresh is clicked, and when the device detector reports a
 * card inserted or removed. Those device callbacks are marshalled to the UI thread first. OK and
 * Show stay disabled while the list is empty. A row accepted with OK is stored and exposed as
 * SelectedCertificate.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.Common.DeviceDetection;
using SYRERIX.Common;
using SYRERIX.Common.Net35Extensions;
using System.Collections.Generic;
using System.Threading;

namespace MelmeLin.Cryptography
{
    public partial class SelectCertificate : Form   
    {
        private static Int32 c_DefaultIndex = 0;
        private static log4net.ILog Log = log4net.LogManager.GetLogger(typeof(SelectCertificate));
        private Certificate         m_Certificate     = null;
        /// <summary>
        /// Static, so one mutex is shared by every instance of this form; it makes refreshes from
        /// different dialogs or threads run one at a time.
        /// </summary>
        private static Mutex mutex                    = new Mutex();

        private DeviceDetector      m_DeviceDetector  = null;
        private byte[] m_CertBlob                     = null;
        private Guid m_CertProviderId                 = new Guid();
        private String m_CertProviderName             = null;
        /// <summary>
        /// Stays null until OK accepts a bound row, and is read through SelectedCertificate.
        /// </summary>
        private CertificateInfo m_SelectedCertificate = null;
        /// <summary>
        /// Set once in the constructor; each refresh creates and disposes a provider per plugin in
        /// array order.
        /// </summary>
        private CryptoPlugin[] m_CryptoPlugins        = null;
        private delegate void UpdateCertList();

        public SelectCertificate(CryptoPlugin[] CryptoPlugins)
        {
            // Becomes true only after every setup step succeeds, so any exception (a null array,
            // designer or detector failure) makes the finally block dispose the form.
            Boolean DoCleanup = false;
            try
            {
                if (CryptoPlugins == null)
                    throw new ArgumentNullException("CryptoPlugin");

                InitializeComponent();
                m_DeviceDetector                = DeviceDetector.GetDeviceDetector();
                // register callback
                m_DeviceDetector.OnCardInserted += new CardInsertEventHandler(this.ThreadSafeRefreshCertList);
                m_DeviceDetector.OnCardRemoved += new CardRemoveEventHandler(this.ThreadSafeRefreshCertList);
                m_CryptoPlugins                = CryptoPlugins;
                DoCleanup = true;
            }
            finally
            {
                if (DoCleanup == false)
                    base.Dispose(true);
            }
        }

        #region Destructor

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // On explicit disposal the designer components go first, and base.Dispose(true) sits
            // in finally so it still runs if that cleanup throws.
            if (disposing)
            {
                try
                {
                    InternalForceClean();
                }
                finally
                {
                    base.Dispose(true);                    
                }                   
                               
            }
            else
            {
                base.Dispose(false);

            }
          
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null unless OK was pressed with a bound row selected.
        /// </summary>
        public CertificateInfo SelectedCertificate
        {
            get
            {
                return m_SelectedCertificate;
            }
        }

        #endregion

        #region event handler
        /// <summary>
        /// OK button (only enabled for valid selected certificates)
        /// </summary>
        /// <param name="sender">the ok button</param>
        /// <param name="e">the event arguments</param>
        void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                CertificateInfo SelectedRow = null;
                // With MultiSelect off and full-row selection, only the first selected row
                // matters; with no selection the dialog closes as Cancel instead.
                if (gvCertificates.SelectedRows.Count > 0 && gvCertificates.SelectedRows[0].DataBoundItem != null)
                {
                    SelectedRow = (CertificateInfo)gvCertificates.SelectedRows[0].DataBoundItem;
                    m_SelectedCertificate = SelectedRow;
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            catch (Exception Ex)
            {
                // On failure DialogResult is left untouched, so the dialog stays open after the
                // error box.
                Log.Error("Error at btnOk_Click", Ex);
                SYRERIX.Common.Net35Extensions.UI.ErrorMessageBox2.Show(this,Ex,Messages.E_EAP_SELECT_CERT_ERROR,Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Cancel butotn
        /// </summary>
        /// <param name="sender">the cancel button</param>
        /// <param name="e">the event arguments</param>

        void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Handles key events (<cr> = OK)
        /// </summary>
        /// <param name="sender">The datagrid</param>
        /// <param name="e">event arguments</param>
        void PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // OK is enabled only when the last refresh found at least one certificate, so Return
            // does nothing on an empty list.
            if (e.KeyCode == Keys.Return && btnOK.Enabled == true)
                btnOK_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the selected certificate (tries to establish handle)
        /// </summary>
        /// <param name="sender">The button</param>
        /// <param name="e">event args</param>
        private void btnShowCert_Click(object sender, EventArgs e)
        {
            IntPtr Handle;
            Certificate Certificate = null;
            try
            {
                if (gvCertificates.SelectedRows.Count > 0 && gvCertificates.SelectedRows[0].DataBoundItem != null)
                {          
                    Certificate = ((CertificateInfo)gvCertificates.SelectedRows[0].DataBoundItem).Certificate;             
                    // The form's window handle is passed as owner for the certificate display.
                    Handle      = this.Handle;
                    Certificate.ShowCertificate(Handle);
                }                            
            }
            catch (Exception Ex)
            {
                Log.Error("Error at btnShowCert_Click", Ex);
                SYRERIX.Common.Net35Extensions.UI.ErrorMessageBox2.Show(this, Ex, Messages.E_EAP_SHOW_CERT_ERROR, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
        
        #region methods
        /// <summary>
        /// Callback function to thread safe refresh list
        /// </summary>
        private void ThreadSafeRefreshCertList()
        {
            // Device events may arrive on another thread; Invoke runs the refresh on the UI thread
            // and waits for it, because it touches bound controls.
            if (this.InvokeRequired)
                this.Invoke(new UpdateCertList(RefreshCertList));
            else
                RefreshCertList();
        }

        private void RefreshCertList()
        {  
            ClientNortaViovider ClientProvider = null;
            Exception Error = null;
            List<Certificate> Certificates = null;
            List<CertificateInfo> CertificateInfoList = null;
            CertificateInfo Info = null;
            Error = null;

            // Held for the whole enumeration and rebinding, and released in finally even when a
            // plugin throws.
            mutex.WaitOne();  
            try
            {
                CertificateInfoList = new List<CertificateInfo>();

                for (int i = 0; i < m_CryptoPlugins.Length; i++)
                {
                    // Creation is outside the inner try, so a failure here skips that plugin's
                    // disposal and aborts the whole refresh.
                    ClientProvider = m_CryptoPlugins[i].CreateClientNortaViovider();
                    try
                    {
                        Certificates = ClientProvider.GetCertificates();

                        for (int j = 0; j < Certificates.Count; j++)
                        {
                            Guid pluginId = m_CryptoPlugins[i].PluginID;
                            // Example: two plugins returning 3 and 0 certificates give 3 rows,
                            // each tagged with its provider name and plugin id, which enables OK.
                            Info = new CertificateInfo(Certificates[j], ClientProvider.Name, pluginId);
                            CertificateInfoList.Add(Info);
                        }
                    }
                    finally
                    {
                        // Each provider is disposed before the next plugin is asked, even when
                        // GetCertificates throws.
                        if (ClientProvider != null)
                            ClientProvider.Dispose();

                    }
                }
                // Any exception before this line leaves the previous list and button states in
                // place, and the error is shown instead.
                bsCertificates.DataSource = CertificateInfoList;

                if (CertificateInfoList.Count > 0)
                {
                    btnOK.Enabled = true;
                    btnOK.TabStop = true;
                    btnShowCert.Enabled = true;
                }
                else
                {
                    btnOK.Enabled = false;
                    btnOK.TabStop = false;
                    btnShowCert.Enabled = false;
                }
            }
            catch (Exception Ex)
            {
                Error = Ex;
                Log.Error("Error at RefreshCertList", Error);
                SYRERIX.Common.Net35Extensions.UI.ErrorMessageBox2.Show(this, Error, Messages.E_EAP_ENUM_CERT_ERROR, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The first population waits until the form is visible rather than happening in the
        /// constructor.
        /// </summary>
        private void SelectCertificate_Shown(object sender, EventArgs e)
        {
            RefreshCertList();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshCertList();
        }

        #endregion
    }
}
