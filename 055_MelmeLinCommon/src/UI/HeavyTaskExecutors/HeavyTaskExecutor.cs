/*
 * Runs a caller's Action off the UI thread and then calls an OK, cancel or error callback.
 * RunAsync starts a task and continues on the caller's synchronization context, with no dialog.
 * RunSync starts the work on a long-running task and waits up to the minimum timeout. It shows a
 * modal BlockForm only if the work is unfinished or ended in a connection or cache fault, and the
 * dialog result decides whether to finish, retry, cancel or exit the application. The run's
 * settings live in fields, so one instance serves one run at a time.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Localization;
using SYRERIX.Common.Net35Extensions;
using log4net;
using SYRERIX.Common.Net35Extensions.UI;

namespace MelmeLin.Common.UI.HeavyTaskExecutors {
   public class HeavyTaskExecutor {
      private static readonly ILog Logger = LogManager.GetLogger(typeof(HeavyTaskExecutor).Name);

      /// <summary>
      /// Timeouts are in milliseconds. RunSync waits the minimum before showing a dialog, and
      /// BlockForm receives the difference, 10000 - 500 = 9500 by default.
      /// </summary>
      public const int cDefaultMinTimeout = 500;
      public const int cDefaultMaxTimeout = 10000;

      private bool         _useWaitForm;
      private Control      _control;
      private string       _caption;
      private string       _description;
      private Action       _function;
      private Action       _okCallback;
      private Action       _cancelCallback;
      private Action<Exception> _errorCallback;
      /// <summary>
      /// Null after a successful run; otherwise holds the error from the last run.
      /// </summary>
      private Exception _lastError;
      public Exception LastError => _lastError;

      private int          _minTimeout;
      private int          _maxTimeout;
      private BlockForm    _blockForm;
      /// <summary>
      /// When set, an interrupted run, or an error when there is no cancel callback, is also shown
      /// inside _control through BlockUIHelper.
      /// </summary>
      private bool         _secondaryView;

      public HeavyTaskExecutor(bool secondaryView)
         : this(cDefaultMinTimeout, cDefaultMaxTimeout, null, null, secondaryView) { }

      public HeavyTaskExecutor(int minTimeout, int maxTimeout, bool secondaryView)
         : this(minTimeout, maxTimeout, null, null, secondaryView) { }

      public HeavyTaskExecutor(string caption, string description = null, bool secondaryView = false)
         : this(cDefaultMinTimeout, cDefaultMaxTimeout, caption, description, secondaryView) { }

      /// <summary>
      /// A null caption or description falls back to a localized default message.
      /// </summary>
      public HeavyTaskExecutor(int minTimeout = cDefaultMinTimeout, int maxTimeout = cDefaultMaxTimeout, string caption = null, string description = null, bool secondaryView = false) { 
         _minTimeout = minTimeout;
         _maxTimeout = maxTimeout;
         _caption    = caption     ?? Messages.HTE_LoadData;
         _description = description ?? Messages.HTE_PleaseWait;
         _secondaryView = secondaryView;
      }

      /// <summary>
      /// Must be called where a synchronization context exists, such as on the UI thread, because
      /// the continuation is scheduled there. Without one, FromCurrentSynchronizationContext
      /// throws.
      /// </summary>
      public void RunAsync(Control control, Action function, Action okCallback, Action<Exception> errorCallback = null) {
         _useWaitForm    = false;
         _control        = control;
         _function       = function;
         _okCallback     = okCallback;
         _cancelCallback = null;
         _errorCallback = errorCallback;
         RunAsyncMethodWithoutWaitForm();
      }

      public void RunSync(Control control, Action function, Action okCallback, Action cancelCallback = null, Action<Exception> errorCallback = null)
      {
         _useWaitForm    = true;
         _control        = control;
         _function       = function;
         _okCallback     = okCallback;
         _cancelCallback = cancelCallback;
         _errorCallback = errorCallback;
         RunSyncMethodWithWaitForm();
      }

      /// <summary>
      /// Uses the last open form as the control, which is null when no form is open.
      /// </summary>
      public void RunSync(Action function, Action okCallback, Action cancelCallback) {
         var currentForm = Application.OpenForms.Cast<Form>().LastOrDefault();
         RunSync(currentForm, function, okCallback, cancelCallback);
      }

      private void RunAsyncMethodWithoutWaitForm() {
         var ui = TaskScheduler.FromCurrentSynchronizationContext();
            Task
               .Factory
               .StartNew(() => { _function(); })
               .ContinueWith(tsk =>
                             {
                                // tsk.Exception is an AggregateException that wraps the work's
                                // error. The error callback receives it still wrapped.
                                if (tsk.IsFaulted) {
                                    if (tsk.Exception != null) {
                                        _lastError = tsk.Exception;
                                        if (_errorCallback != null) {
                                            _errorCallback(_lastError);
                                         }
                                    }
                                }
                                else {
                          _lastError = null;
                          // _okCallback is invoked directly, so it must not be null.
                          _okCallback();
                      }
                             }, ui);
      }

      private void RunSyncMethodWithoutWaitForm() {
         try {
            _function();
            _lastError = null;
            _okCallback();
         }
         catch (Exception err) {
            _lastError = err;
            if (_errorCallback != null) {
                _errorCallback(err);
            }
         }
      }

      private void RunSyncMethodWithWaitForm() {
         DialogResult dialogResult = DialogResult.Yes;
         Exception exception = null;
         // Clears any block left inside _control by an earlier run before the new run starts.
         BlockUIHelper.UnblockUI(_control);
         // The using block disposes the form once the dialog returns, and a retry builds a new
         // one.
         using (_blockForm = new BlockForm(_control, _caption, _description, _maxTimeout - _minTimeout, BlockKind.Wait)) {
            Task task = null;
            try {
               task = Task.Factory.StartNew(() => {
                  try {
                     _function();
                     // Signals BlockForm that the work finished.
                     _blockForm.IsCompleted = true;
                  }
                  catch (Exception err) {
                     // Every failure is logged before it is classified.
                     Logger.ErrorFormat("Error on '{0}' ('{1}'): {2}", _caption, _description, err);

                     bool logAsError = true;
                     EAPException exception2 = null;
                     // Service faults are not treated as connection faults. A quota error is
                     // replaced by a localized exception.
                     if (err is FaultException<ServiceExceptionDetail>) {
                        logAsError = false;
                     }
                     else if (err is CommunicationException && err.InnerException is QuotaExceededException) {
                        logAsError = false;
                        exception2 = new EAPLocaleException("E_EAP_QUOTA_EXCEEDED", err);
                     }

                     // Only a communication or timeout error still marked logAsError counts as a
                     // connection fault. A quota error, although it is a CommunicationException,
                     // does not.
                     if (logAsError && (err is CommunicationException || err is TimeoutException)) {
                        _blockForm.IsConnectionFaulted = true;
                     }
                     else if (err is FaultException<ServiceExceptionDetail> exceptionForCacheNotReady &&
                              exceptionForCacheNotReady.Detail.ID == AccountMgrException.E_EAP_AM_CACHE_NOT_INITIALIZED) {
                        // The two cache-not-initialized fault IDs set flags that choose a
                        // different dialog kind instead of reporting an error.
                        _blockForm.CacheNotReady = true;
                     }
                     else if (err is FaultException<ServiceExceptionDetail> exceptionForCacheNotReadyMount &&
                              exceptionForCacheNotReadyMount.Detail.ID == AccountMgrException.E_EAP_AM_CACHE_NOT_INITIALIZED_MOUNT_CS) {
                        _blockForm.CacheNotReadyNotMounted = true;
                     }
                     else {
                        // Any other error ends the work and is reported through the captured local
                        // exception, using the localized replacement when one was made. The UI
                        // thread reads it after the task.
                        exception = exception2 ?? err;
                        _blockForm.IsCompleted = true;
                     }
                  }
               }, TaskCreationOptions.LongRunning);
               // An operation that finishes within _minTimeout, 500 ms by default, and raises no
               // flag never shows the dialog.
               task.Wait(_minTimeout);
               if (!task.IsCompleted) {
                  // The owner is the last visible form that is not itself a BlockForm.
                  Form currentForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !(f is BlockForm));
                  dialogResult = _blockForm.ShowDialog(currentForm);
               }
               else if (_blockForm.IsConnectionFaulted) {
                  // The work finished within the wait but with a connection fault, so the same
                  // form is shown in its no-connection kind.
                  _blockForm.BlockKind = BlockKind.NoConnection;
                  Form currentForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !(f is BlockForm));
                  dialogResult = _blockForm.ShowDialog(currentForm);
               }
               else if (_blockForm.CacheNotReady) {
                  _blockForm.BlockKind = BlockKind.CacheNotReady;
                  Form currentForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !(f is BlockForm));
                  dialogResult = _blockForm.ShowDialog(currentForm);
               }
               else if (_blockForm.CacheNotReadyNotMounted) {
                  _blockForm.BlockKind = BlockKind.CacheNotReadyNotMounted;
                  Form currentForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !(f is BlockForm));
                  dialogResult = _blockForm.ShowDialog(currentForm);
               }
            }
            finally {
               if (task != null) {
                  // The task is disposed only once it has reached a final state. A task still
                  // running when the dialog closed is left alone.
                  if (task.Status == TaskStatus.Canceled || task.Status == TaskStatus.RanToCompletion || task.Status == TaskStatus.Faulted) {
                     task.Dispose();
                     GC.Collect();
                     GC.WaitForPendingFinalizers();
                  }
               }
            }
         }//using (_blockForm = new BlockForm(...
         // Yes is the default, so a run that finished within _minTimeout with no flagged fault
         // takes this path.
         if (dialogResult == DialogResult.Yes) {
            string errMsgLoadDataLocalizedMessage = string.Empty;
            string errMsgLoadDataSubCaption = string.Empty;
            if (exception != null) {
               // In secondary view with no cancel callback, the error is shown inside the control.
               // The message box below still appears, with an empty localized message.
               if (_secondaryView && _cancelCallback == null) {
                  BlockUIHelper.BlockUI(_control, Messages.HTE_OperationExecution_Error, exception.Message);
               }
               else {
                  Control tmp = _control;
                  errMsgLoadDataSubCaption = null;
                  // Walks up at most 15 levels for the first non-empty Text to use as the
                  // sub-caption. For example, a panel with no text inside a form titled Users
                  // gives Users.
                  for (int i = 0; i < 15; i++) {
                     if (tmp == null) {
                        break;
                     }
                     if (!string.IsNullOrEmpty(tmp.Text)) {
                        errMsgLoadDataSubCaption = tmp.Text;
                        break;
                     }
                     tmp = tmp.Parent;
                  }
                  errMsgLoadDataLocalizedMessage = Messages.HTE_OperationExecution_Error;
                  // The quota replacement made on the worker thread is shown with the large-data
                  // message.
                  if (exception is EAPLocaleException && ((EAPLocaleException)exception).ID == "E_EAP_QUOTA_EXCEEDED") {
                     errMsgLoadDataLocalizedMessage = Messages.HTE_LargeDataSize_Error;
                  }
               }
               // The error callback runs before the message box is shown.
               if (_errorCallback != null) {
                   _errorCallback(exception);
               }

               if (string.IsNullOrEmpty(errMsgLoadDataSubCaption)) {
                  ErrorMessageBox2.Show(exception, errMsgLoadDataLocalizedMessage);
               }
               else {
                  ErrorMessageBox2.Show(exception, errMsgLoadDataLocalizedMessage, errMsgLoadDataSubCaption);
               }
            }
            // The OK callback runs only when no error was captured.
            _lastError = exception;
            if (_lastError == null) {
               _okCallback();
            }
         }
         else if (dialogResult == DialogResult.Retry) {
            // Retry runs the whole sequence again recursively, with the same settings and
            // callbacks.
            RunSyncMethodWithWaitForm();
         }
         else if (dialogResult == DialogResult.No) {
            if (_secondaryView) {
               BlockUIHelper.BlockUI(_control, Messages.HTE_OperationInterrupted_Text, Messages.HTE_OperationInterrupted_Caption);
            }
            if (_cancelCallback != null) {
               _cancelCallback();
            }
         }
         else if (dialogResult == DialogResult.Abort) {
            // Abort closes the whole application rather than just this operation.
            Application.Exit();
         }
      }
   }//public class Heavy...
}
