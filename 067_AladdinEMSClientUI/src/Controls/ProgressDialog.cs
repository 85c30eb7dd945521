/*
 * Runs an action on a background thread while a fixed-size modal window with one centred label is
 * shown, then closes the window and rethrows the action's exception to the caller of
 * ShowProgressDialog. The thread starts only from the form's Shown event, so the action never
 * begins before the window handle exists, and the close it posts at the end always has a handle to
 * go to. ShowProgressForm, HideProgressForm and ShowCurrentState may be called from the action's
 * thread; each one marshals to the UI thread through the private Invoke.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Aladdin.EMS.Client.UI.Controls
{
    /// <summary>
    /// Окно ожидания длительной операции: операция выполняется в отдельном потоке, пока окно
    /// показано модально над главным окном; окно закрывается по ее завершении, а ее исключение
    /// передается вызвавшему ShowProgressDialog.
    /// </summary>
    public class ProgressDialog
    {
        private readonly Action _action;
        private readonly Form _form;
        private readonly Label _state;
        private Exception _exception;

        public ProgressDialog(Action action, string title)
        {
            SYRERIX.Common.Helpers.CheckNull(action, "action");
            _action = action;
            _state = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            _form = new Form
            {
                Text = title,
                ClientSize = new System.Drawing.Size(360, 80),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                ControlBox = false,
                ShowInTaskbar = false
            };
            _form.Controls.Add(_state);
            // Every Shown event starts a new thread, so showing the same form a second time runs
            // the action again.
            _form.Shown += (s, e) => new Thread(Run) { IsBackground = true }.Start();
        }

        public bool Visible
        {
            get { return _form.Visible; }
        }

        /// <summary>
        /// Показывает окно и возвращается по завершении операции; исключение операции выбрасывается здесь.
        /// </summary>
        public void ShowProgressDialog(IWin32Window owner, bool modal)
        {
            var ownerForm = owner as Control;
            // ShowDialog has to run on the owner's UI thread. Invoke blocks until the dialog
            // closes, so both branches return only after the action has ended.
            if (ownerForm != null && ownerForm.InvokeRequired)
                ownerForm.Invoke(new Action(() => _form.ShowDialog(owner)));
            else
                _form.ShowDialog(owner);
            // The worker stores _exception before it posts the close, so the field is already set
            // when ShowDialog returns.
            if (_exception != null)
                throw _exception;
        }

        public void ShowProgressForm()
        {
            Invoke(() => _form.Opacity = 1);
        }

        public void HideProgressForm()
        {
            Invoke(() => _form.Opacity = 0);
        }

        public void ShowCurrentState(string state)
        {
            Invoke(() => _state.Text = state);
        }

        private void Run()
        {
            try
            {
                _action();
            }
            catch (Exception ex)
            {
                _exception = ex;
            }
            Invoke(() => _form.Close());
        }

        private void Invoke(Action action)
        {
            // Before the handle exists, updates are dropped rather than queued.
            if (!_form.IsHandleCreated)
                return;
            if (_form.InvokeRequired)
                _form.BeginInvoke(action);
            else
                action();
        }
    }
}
