/*
 * Fills the token-preparation wizard page by running ClientEnrollManager.PrepareEnroll on a
 * background thread each time the page is shown and its data is not yet loaded. The manager's
 * ShowTokenInfo, SetAction, AddInfo and ShowPukStatus events come in on that worker thread, and
 * the handlers pass every control change through InvokeAsync. AddInfo grows tableLayoutPanel1 one
 * row at a time, tracked by LastRowIndex. The Next and Cancel buttons are disabled while the
 * thread runs; Next is enabled again only when the run ends without a recorded exception.
 * WizardContext.PreEnrollDataLoaded decides whether showing the page starts a new run; going back
 * and clicking the search icon both clear it.
 */
using System;
using System.Windows.Forms;
using SYRERIX.WizardFramework;
using System.Threading;
using SYRERIX.Common.UI;
using SYRERIX.Common.Tracing;
using MelmeLin.Common.UI.Localization;
using SYRERIX.Common.Net35Extensions.UI;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    [Trace]
    public partial class PrepareEnrollPageEx : CustomPage
    {
        /// <summary>
        /// Worker that runs RunAsync; OnCancel reads its state to decide whether to abort it.
        /// </summary>
        private Thread _thread;
        /// <summary>
        /// Row in tableLayoutPanel1 that the next AddInfo pair goes into; reset to 0 before each
        /// run.
        /// </summary>
        private int LastRowIndex;

        /// <summary>
        /// Конструктор страницы
        /// </summary>
        public PrepareEnrollPageEx()
        {
            //
            // Инициализируем компоненты
            //
            InitializeComponent();

            //
            // Заголовок страницы
            //
            labelHint.Text = Messages.PrepareEnrollPage_Title;

            //
            // Описание страницы
            //
            labelDescription.Text = Messages.PrepareEnrollPage_Description;
        }

        //***************************************************************************
        public TokenWizardContext WizardContext
        {
            get { return ((IWizard)Wizard).TokenWizardContext; }
        }

        //***************************************************************************
        IWizardHandler WizardHandler
        {
            get { return ((IWizard)Wizard).Handler; }
        }

        //***************************************************************************
        /// <summary>
        /// Обработчик вызывается для отображения страницы
        /// </summary>
        public override void OnActive()
        {
            //
            // Вызываем родительский метод
            //
            base.OnActive();

            //
            // Запускаем процесс получения информации от токена
            //
            ActivateImpl();
        }

        //***************************************************************************
        /// <summary>
        /// Обработчик вызывается перед переходом на следующую страницу
        /// </summary>
		public override bool OnValidate()
		{
            // Becomes false when NextImpl fails to find the next page, which blocks moving
            // forward.
            return WizardContext.IsValid;
        }

        //***************************************************************************
        /// <summary>
        /// Обработчик вызывается для определения следующей страницы
        /// </summary>
        public override void OnNext(ref int NextIndex)
		{
			NextImpl(ref NextIndex);
		}

		//***************************************************************************
		/// <summary>
        /// Обработчик вызывается для определения предыдущей страницы
        /// </summary>
        public override void OnPrev(ref int Steps)
        {
            // Next may still be disabled from a failed run; enabling it here keeps it from staying
            // disabled on the page the wizard returns to.
            EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.NEXT);

            // Clearing the flag makes ActivateImpl start a new run the next time this page is
            // shown.
            WizardContext.PreEnrollDataLoaded = false;
            base.OnPrev(ref Steps);
        }

        //***************************************************************************
        /// <summary>
        /// Обработчик вызывается при нажатии на кнопку Отмена
        /// </summary>
        public override void OnCancel()
        {
            ThreadState ts;

            if (_thread != null)
            {
                ts = _thread.ThreadState;
                // Only a worker that is running or blocked is aborted; a thread that has not
                // started or has already ended is left alone.
                if ((ts == ThreadState.Running) || (ts == ThreadState.WaitSleepJoin))
                {
                    try
                    {
                        _thread.Abort();
                    }
                    catch (ThreadAbortException)
                    {
                    }
                }
            }
        }

        //***************************************************************************
        /// <summary>
        /// Отображение страницы
        /// </summary>
        private void ActivateImpl()
        {
            // Запускаем процесс получения информации от токена только если необходимо
            if (WizardContext.PreEnrollDataLoaded) return;

            // Old rows are removed and the counter reset, so the new run's first pair goes into
            // row 0.
            LastRowIndex = 0;
            tableLayoutPanel1.Controls.Clear();

            // PrepareEnroll runs on a separate thread so the page stays responsive; a new thread
            // is created for each run.
            _thread = new Thread(new ThreadStart(RunAsync));
            _thread.Start();
            StartAnimation();
        }

		private void NextImpl(ref int NextIndex)
		{
			try
			{
				// Publish and Change wizards jump to AppletEnrollParamInfoPage; for any other type
				// NextIndex keeps the value the caller passed in.
				if ((WizardContext.TokenWizardType == TokenWizardType.Publish) ||
					(WizardContext.TokenWizardType == TokenWizardType.Change))
					NextIndex = Wizard.GetPageIndex(typeof(AppletEnrollParamInfoPage).Name);
			}
			catch (Exception ex)
			{
				// If the page lookup throws, the error goes to the action label and a message box,
				// and IsValid is set false so OnValidate stops the step.
				SetAction(ex);
				ErrorMessageBox.Show(this, ex,
					this.labelDescription.Text, this.Wizard.Text,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				WizardContext.IsValid = false;
			}
		}

        //***************************************************************************
        /// <summary>
        /// Поток выполнения
        /// </summary>
        public void RunAsync()
        {
            // Both buttons are disabled before any work starts, so the user cannot move on or
            // cancel until the finally block runs.
            DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.NEXT);
            DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.CANCEL);

            try
            {
                // The manager gets the handler, the shared context and the parent form; the events
                // wired below are its only route back to this page.
                ClientEnrollManager clientEnrollManager = new ClientEnrollManager(WizardHandler, WizardContext, true, ParentForm);

                clientEnrollManager.ShowTokenInfo += new ClientEnrollManagerBase.ShowTokenInfoDelegate(clientEnrollManager_ShowTokenInfo);
                clientEnrollManager.SetAction += new ClientEnrollManagerBase.SetActionDelegate(clientEnrollManager_SetAction);
                clientEnrollManager.AddInfo += new ClientEnrollManagerBase.AddInfoDelegate(clientEnrollManager_AddInfo);
                clientEnrollManager.ShowPukStatus += new Action<string>(clientEnrollManager_ShowPukStatus);

                clientEnrollManager.PrepareEnroll();

                // A failure recorded in LastException, rather than thrown, also leaves Next
                // disabled; without one, Next is enabled.
                if (clientEnrollManager.LastException != null)
                {
                    DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.NEXT);
                }
                else
                    EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.NEXT);

                StopAnimation();
            }
            catch (Exception ex)
            {
                // A thrown exception stops the animation and shows the error, and Next stays
                // disabled from the start of the method.
                StopAnimation();
                ShowErrorMessage(ex);
            }
            finally
            {
                // Cancel is enabled again on every path, including after an exception.
                EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.CANCEL);
            }
        }

        //***************************************************************************
        void clientEnrollManager_ShowTokenInfo(string text)
        {
			// Called from the worker thread, so the label text is set through InvokeAsync.
			this.lTokenInfoValue.InvokeAsync(() => this.lTokenInfoValue.Text = text);
        }

        //***************************************************************************
        void clientEnrollManager_AddInfo(string text, string value)
        {
			// Each call adds one row: the caption with a trailing colon in column 0 and the value
			// in column 1. For example, the first call fills row 0 and sets LastRowIndex to 1, so
			// the second call fills row 1.
			this.InvokeAsync(() =>
			{
				Label label = new Label();
				label.Text = text + ":";
				label.AutoSize = true;
				label.Dock = DockStyle.Fill;
				label.TextAlign = System.Drawing.ContentAlignment.TopLeft;
				this.tableLayoutPanel1.Controls.Add(label, 0, LastRowIndex);

				Label textLabel = new Label();
				textLabel.AutoSize = true;
				textLabel.Dock = DockStyle.Fill;
				textLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
				// Only 42 characters of the value are passed to Helpers.TruncateString for
				// display; the tooltip below keeps the whole value.
				textLabel.Text = Helpers.TruncateString(value, 42);
				toolTip1.SetToolTip(textLabel, value);
				this.tableLayoutPanel1.Controls.Add(textLabel, 1, LastRowIndex);

				// The counter is changed inside the queued delegate, so it only advances in the
				// order those delegates run.
				LastRowIndex++;
			});
        }

        //***************************************************************************
        void clientEnrollManager_SetAction(string text, bool isError)
        {
            this.InvokeAsync(() =>
			{
				// A null text leaves both the label text and its colour unchanged; otherwise red
				// marks an error and black marks normal progress.
				if (text != null)
                {
                    if (isError)
                    {
                        lActionValue.ForeColor = System.Drawing.Color.Red;
                        lActionValue.Text = text;
                    }
                    else
                    {
                        lActionValue.ForeColor = System.Drawing.Color.Black;
                        lActionValue.Text = text;
                    }
                }
            });
        }

        //***************************************************************************
        void clientEnrollManager_ShowPukStatus(string statusText)
        {
            this.InvokeAsync(() =>
			{
				// The PUK caption and value are shown only after the manager reports a status.
				this.lblPukStatus.Visible = true;
                this.lblPukStatusValue.Visible = true;
                this.lblPukStatusValue.Text = statusText;
            });
        }

        //***************************************************************************
        private void StartAnimation()
        {
            // Hides the clickable search icon and shows the progress image, so a reload cannot be
            // started while a run is going.
            this.InvokeAsync(() =>
			{
				this.pictureBoxSearch.Enabled = false;
				this.pictureBoxSearch.Visible = false;
				this.pictureBoxProgress.Enabled = true;
				this.pictureBoxProgress.Visible = true;
			});
        }

        //***************************************************************************
        private void StopAnimation()
        {
            // Reverses StartAnimation so the search icon can start another run.
            this.InvokeAsync(() =>
			{
				this.pictureBoxSearch.Enabled = true;
				this.pictureBoxSearch.Visible = true;
				this.pictureBoxProgress.Enabled = false;
				this.pictureBoxProgress.Visible = false;
			});
        }

        //***************************************************************************
        private void EnableButton(SYRERIX.WizardFramework.Wizard.EButtons button)
        {
            // Can be called from the worker thread, so the wizard button change goes through
            // InvokeAsync.
            this.InvokeAsync(() => this.Wizard.EnableButton(button));
        }

        //***************************************************************************
        private void DisableButton(SYRERIX.WizardFramework.Wizard.EButtons button)
        {
            this.InvokeAsync(() => this.Wizard.DisableButton(button));
        }

        //***************************************************************************
        private void ShowErrorMessage(Exception ex)
        {
            // Called from RunAsync's catch block on the worker thread, so the message box is shown
            // through InvokeAsync.
            this.InvokeAsync(() => ErrorMessageBox2.Show(this, ex,
					this.labelDescription.Text, this.Wizard.Text,
					MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }

        //***************************************************************************
        private void SetAction(Exception text)
        {
            this.InvokeAsync(() =>
			{
				// Unlike the SetAction event handler, this also puts the exception message in a
				// tooltip, because the label may cut off a long message.
				if (text != null)
				{
					lActionValue.ForeColor = System.Drawing.Color.Red;
					lActionValue.Text = text.Message;
					toolTip1.SetToolTip(lActionValue, text.Message);
				}
			});
        }

        //***************************************************************************
        private void pictureBoxSearch_Click(object sender, EventArgs e)
        {
            // Clearing the flag first makes ActivateImpl go ahead even after a run whose data was
            // marked as loaded.
            WizardContext.PreEnrollDataLoaded = false;
            ActivateImpl();
        }

        //***************************************************************************
        /// <summary>
        /// Освобождаем ресурсы
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container holds toolTip1, which is created with it in InitializeComponent.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

		//***************************************************************************
    }
}
