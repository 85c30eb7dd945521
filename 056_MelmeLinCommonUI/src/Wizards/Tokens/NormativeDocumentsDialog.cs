/*
 * Shows one page of normative documents for a context in a read-only grid and lets the user print
 * or preview one document, or print every document on the loaded page. RetrieveData runs on form
 * Load and again on each pager navigation; it fetches through the wizard handler inside a
 * HeavyTaskExecutor, stages rows in _tempNormativeDocuments, converts their dates to local time
 * and then rebuilds the bound wrapper list. Printing calls MakeDocumentWithHTE, which builds the
 * document HTML on the handler and rethrows any captured error so the print methods can report it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.ServiceModel;
using SYRERIX.Common.Net35Extensions.UI;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Common.UI.Localization;
using SYRERIX.Common.Net35Extensions;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using MelmeLin.Common.UI.Controls;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public partial class NormativeDocumentsDialog : Form
    {
        #region Fields

        private IWizardHandler _handler;
        private IPrintingHelper _printingHelper;
        /// <summary>
        /// Kept across loads and passed by ref to DataPagerHelper.DoRequest, so the helper can read
        /// and replace it between requests.
        /// </summary>
        private NormativeDocumentSearchParam _prevSearchParam;
        private Guid? _currentContextId;
        /// <summary>
        /// Snapshot of the loaded page used by Print all. It is set to null when a load fails,
        /// which makes PrintAllDocuments return without printing.
        /// </summary>
        private NormativeDocument[] _normativeDocuments;
        /// <summary>
        /// Staging list filled by the fetch delegate. Both completion delegates clear it, so a
        /// later load does not append to rows from an earlier page.
        /// </summary>
        private List<NormativeDocument> _tempNormativeDocuments = new List<NormativeDocument>();
        /// <summary>
        /// Grid DataSource with AutoGenerateColumns off, so only the designer columns show. A row's
        /// DataBoundItem is the wrapper whose Id the cell-click handler uses.
        /// </summary>
        private BindingList<NormativeDocumentWrapper> _normativeDocumentWrappers = new BindingList<NormativeDocumentWrapper>();

        #endregion Fields

        #region Constructors

        public NormativeDocumentsDialog(IWizardHandler handler, Guid? currentContextId)
        {
            InitializeComponent();

            _handler = handler;
            _printingHelper = handler.PrintingHelper;
            this.Icon = Resources.NormativeDocumentIcon;
            _currentContextId = currentContextId;

            this.ImageColumn.Image = Resources.NormativeDocument;
            this.colPrint.Image = Resources.Print16x16;
            this.colPrintPreview.Image = Resources.View16x16;

            this.gvDocuments.AutoGenerateColumns = false;
            this.gvDocuments.DataSource = _normativeDocumentWrappers;

            // Grows the lower border panel by the amount the client area exceeds 734 px, capped at
            // 7. A 740 px client adds 6 px and an 800 px client adds 7.
            if (ClientRectangle.Width > 734)
            {
                int width = ClientRectangle.Width - 734;

                if (width > 7)
                {
                    width = 7;
                }

                this.pnlGridBorder2.Width += width;
            }

            // Same rule for height against 262 px, also capped at 7 extra pixels.
            if (ClientRectangle.Height > 262)
            {
                int height = ClientRectangle.Height - 262;

                if (height > 7)
                {
                    height = 7;
                }

                this.pnlGridBorder2.Height += height;
            }

            // The first fetch is deferred to Load, so the data request does not run inside the
            // constructor.
            this.Load += NormativeDocumentsDialog_Load;
        }

        #endregion Constructors

        #region Methods

        private void NormativeDocumentsDialog_Load(object sender, EventArgs e)
        {
            RetrieveData();
        }

        private void RetrieveData()
        {
            // A new helper is built on every load to wrap the DataPager control, and the request
            // reads its current position and page size.
            DataPagerHelper<NormativeDocumentSearchParam> dataPager = new DataPagerHelper<NormativeDocumentSearchParam>(this.DataPager,
                Messages.NormativeDocumentsDialog_DataPager_Caption);

            HeavyTaskExecutor processors = new HeavyTaskExecutor(500, 10000, null, null, false);
            processors.RunSync(
                this,
                delegate
                {
                    // With no sorted column, results sort ascending on the first entry of
                    // NormativeDocument.SortParameters. Otherwise they sort on the sorted column's
                    // DataPropertyName (Name, Number or Created), ascending only when SortOrder is
                    // Ascending.
                    SortParameter sortParameter = (this.gvDocuments.SortedColumn == null) ?
                        new SortParameter(NormativeDocument.SortParameters.First().PropertyName, true) :
                        new SortParameter(this.gvDocuments.SortedColumn.DataPropertyName, this.gvDocuments.SortOrder == SortOrder.Ascending);

                    // This empty parameter object goes to DoRequest together with
                    // _prevSearchParam. The actual query builds its own parameter with
                    // AccountSystemId 0 and the dialog's context id.
                    NormativeDocumentSearchParam tempNormativeDocumentSearchParam = new NormativeDocumentSearchParam();

                    dataPager.DoRequest(() =>
                    {
                        // CurrentPosition is 1-based, so 1 is subtracted to get the offset.
                        // Position 26 with page size 25 requests from index 25. TotalCount is
                        // written back through the out argument, and the lambda returns how many
                        // rows were staged.
                        _tempNormativeDocuments.AddRange(
                            _handler.GetNormativeDocuments(
                                new NormativeDocumentSearchParam() { AccountSystemId = 0, ContextId = _currentContextId },
                                sortParameter,
                                dataPager.CurrentPosition - 1,
                                dataPager.PageSize,
                                out dataPager.TotalCount));

                        return _tempNormativeDocuments.Count;
                    },
                        ref _prevSearchParam, tempNormativeDocumentSearchParam);

                    // Dates are converted while still in the work delegate, before any row reaches
                    // the bound list.
                    _tempNormativeDocuments.ForEach(nd =>
                    {
                        nd.CreatedDate = GetLocalDateTime(nd.CreatedDate);
                        nd.DeletedDate = GetLocalDateTime(nd.DeletedDate);
                        nd.ModifiedDate = GetLocalDateTime(nd.ModifiedDate);
                    });
                }, delegate
                {
                    // Publishes the staged rows: takes an array snapshot for Print all, replaces
                    // every wrapper, empties the staging list and refreshes the pager display.
                    _normativeDocuments = _tempNormativeDocuments.ToArray();

                    _normativeDocumentWrappers.Clear();

                    Helpers.ForEach(_normativeDocuments, nd => _normativeDocumentWrappers.Add(new NormativeDocumentWrapper(nd)));

                    _tempNormativeDocuments.Clear();
                    dataPager.UpdateDataPager();
                },

                delegate
                {
                }, delegate(Exception exc)
                {
                    // The delegate that receives an exception clears all data, so the grid shows
                    // nothing and Print all does nothing after a failed load.
                    _normativeDocuments = null;
                    _normativeDocumentWrappers.Clear();

                    _tempNormativeDocuments.Clear();
                    dataPager.UpdateDataPager();
                });
        }

        private void PrintDocument(int normativeDocumentId)
        {
            try
            {
                string reportAsHtml = MakeDocumentWithHTE(normativeDocumentId);

                // Without a printing helper, the document is still built but nothing is printed.
                if (_printingHelper != null)
                {
                    _printingHelper.PrintDocument(reportAsHtml);
                }
            }
            catch (FaultException<ServiceExceptionDetail> exc)
            {
                // These two printing fault IDs only produce a warning. Any other service fault is
                // rethrown out of this method; the sibling catch below does not handle it, so it
                // reaches the grid click handler.
                if (exc.Detail.ID == PrintingMgrException.E_EAP_PRINTING_DOCUMENT_PRINT_IS_NOT_SUPPORTED ||
                    exc.Detail.ID == PrintingMgrException.E_EAP_PRINTING_TEMPLATE_NOT_EXIST)
                {
                    MessageBox.Show(exc.Message, Messages.NormativeDocumentsDialog_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception exc)
            {
                ErrorMessageBox2.Show(exc, Messages.NormativeDocumentsDialog_PrintDocumentError, Messages.NormativeDocumentsDialog_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        private void PrintPreviewDocument(int normativeDocumentId)
        {
            try
            {
                string reportAsHtml = MakeDocumentWithHTE(normativeDocumentId);

                if (_printingHelper != null)
                {
                    // Same error handling as PrintDocument; the preview call is given null as its
                    // second argument.
                    _printingHelper.PrintPreviewDocument(reportAsHtml, null);
                }
            }
            catch (FaultException<ServiceExceptionDetail> exc)
            {
                if (exc.Detail.ID == PrintingMgrException.E_EAP_PRINTING_DOCUMENT_PRINT_IS_NOT_SUPPORTED ||
                    exc.Detail.ID == PrintingMgrException.E_EAP_PRINTING_TEMPLATE_NOT_EXIST)
                {
                    MessageBox.Show(exc.Message, Messages.NormativeDocumentsDialog_Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception exc)
            {
                ErrorMessageBox2.Show(exc, Messages.NormativeDocumentsDialog_PrintPreviewDocumentError, Messages.NormativeDocumentsDialog_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Uses a manual index so Retry repeats the same document, Ignore moves to the next one,
        /// and Abort or any other result stops the run. Unlike the single-document methods, every
        /// exception here goes to the Abort/Retry/Ignore dialog, service faults included.
        /// </summary>
        private void PrintAllDocuments(IList<NormativeDocument> documents)
        {
            if (_printingHelper == null || documents == null)
                return;

            int i = 0;
            while (i < documents.Count)
            {
                NormativeDocument document = documents[i];

                try
                {
                    string reportAsHtml = MakeDocumentWithHTE(document.Id);

                    _printingHelper.PrintDocument(reportAsHtml);
                    i++;
                }
                catch (Exception exc)
                {
                    DialogResult result = ErrorMessageBox2.Show(exc, String.Format(Messages.NormativeDocumentsDialog_PrintAllDocumentsError, document.Number),
                        Messages.NormativeDocumentsDialog_Caption, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);

                    if (result == DialogResult.Retry)
                    {
                        continue;
                    }
                    else if (result == DialogResult.Ignore)
                    {
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The handler call runs inside the executor's delegate. Its exception is captured there
        /// and thrown again after RunSync returns, so the print methods' catch blocks receive it on
        /// the calling side.
        /// </summary>
        private string MakeDocumentWithHTE(int documentId)
        {
            string reportAsHtml = null;
            Exception _exc = null;

            HeavyTaskExecutor exec2007 = new HeavyTaskExecutor(Messages.NormativeDocumentsDialog_PreparingDocument, null, false);
            exec2007.RunSync(delegate
            {
                try
                {
                    reportAsHtml = _handler.MakeDocument(documentId);
                }
                catch (Exception exc)
                {
                    _exc = exc;
                }
            }, delegate { }, delegate { });

            if (_exc != null)
            {
                throw _exc;
            }
            return reportAsHtml;
        }



        /// <summary>
        /// Null passes through unchanged. ToLocalTime treats a value of Unspecified kind as UTC and
        /// returns a Local value unchanged.
        /// </summary>
        private DateTime? GetLocalDateTime(DateTime? dateTime)
        {
            if (dateTime == null)
                return null;
            else
                return ((DateTime)dateTime).ToLocalTime();
        }
        #endregion Methods

        #region Handler
        /// <summary>
        /// Prints only the documents of the page currently loaded, not the full result set.
        /// </summary>
        private void btnPrintAll_Click(object sender, EventArgs e)
        {
            PrintAllDocuments(_normativeDocuments);
        }

        private void gvDocuments_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column header have row index -1 and are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }

            NormativeDocumentWrapper ndw = this.gvDocuments.Rows[e.RowIndex].DataBoundItem as NormativeDocumentWrapper;

            if (ndw == null)
            {
                return;
            }

            // Column indexes are looked up by name, so reordering columns in the designer does not
            // change which click prints and which previews.
            if (e.ColumnIndex == this.gvDocuments.Columns[this.colPrint.Name].Index)
            {
                PrintDocument(ndw.Id);
            }

            if (e.ColumnIndex == this.gvDocuments.Columns[this.colPrintPreview.Name].Index)
            {
                PrintPreviewDocument(ndw.Id);
            }
        }

        private void DataPager_NavigateChanged(DataPager sender, int currentPage, int pageSize)
        {
            // The event's page and size arguments are not used here. RetrieveData reads the new
            // position and page size from the DataPager through its helper.
            RetrieveData();
        }

        #endregion Handler
    }
}
