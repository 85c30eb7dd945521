/*
 * Runs an offline challenge-response exchange with a token on a wizard page. A background thread
 * asks the token service to open an admin session and passes it a callback, which shows the
 * challenge and then blocks until the user supplies a response. The validate button releases that
 * wait through a shared AutoResetEvent, and the callback reads the typed response back on the UI
 * thread and returns it to the service. A volatile cancel flag, set by Cancel or by disposal,
 * makes the callback throw instead of returning, and every UI update from the worker goes through
 * InvokeSilent.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using SYRERIX.WizardFramework;
using log4net;
using MelmeLin.Common.Tokens;
using MelmeLin.CryptoCore;
using MelmeLin.Common.Exceptions;
using SYRERIX.Common.UI;
using MelmeLin.Common.UI.Localization;
using SYRERIX.Common.Net35Extensions;
using System.Data.Linq;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Форма для теста с вручную введеным ответом.
    /// </summary>
    /// 
    public partial class CREnterResponseOfflinePage : CustomPage
    {
        #region Properties

        /// <summary>
        /// Casts the host wizard to IWizard; if the wizard does not implement it, the as-cast
        /// yields null and reading the property throws.
        /// </summary>
        public TokenWizardContext WizardContext
        {
           get { return (this.Wizard as IWizard).TokenWizardContext; }
        }

        /// <summary>
        /// Supplies the token service used to open the session, through the same cast as
        /// WizardContext.
        /// </summary>
        public IWizardHandler WizardHandler
        {
            get { return (this.Wizard as IWizard).Handler; }
        }

        #endregion

        #region Fields
        
        private log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(CREnterResponseOfflinePage));
        
        /// <summary>
        /// Set by the generate button and cleared in the worker's finally block, so null means no
        /// exchange is running or it was abandoned.
        /// </summary>
        private Thread m_Thread = null;

        /// <summary>
        /// Created by the worker when it starts. The validate button Sets it to release the
        /// callback's wait, and TerminateThreads Sets it to release the wait on cancel.
        /// </summary>
        private AutoResetEvent m_Event;

        /// <summary>
        /// Volatile because the UI thread writes it and the worker reads it without a lock; nothing
        /// in this class sets it back to false.
        /// </summary>
        private volatile bool m_IsCancelled;

       

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CREnterResponseOfflinePage()
        {
            InitializeComponent();

            labelHint.Text = Localization.Messages.CRAutoResponseOnlinePage_Hint;
            labelDescription.Text = Localization.Messages.CREnterResponseOfflinePage_ManualCR;

            lbChallenge.Text = string.Empty;
            txResponse.Text = string.Empty;

            // Only the generate step is available at first; validation is enabled once the
            // callback has posted a challenge.
            btnGenerateChallenge.Enabled = true;
            btnValidateResponse.Enabled = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Вызывается при активации диалога.
        /// </summary>
        public override void OnActive()
        {
            base.OnActive();
            // Next and Close stay disabled until the worker reports that the session was opened.
            Wizard.DisableButton(Wizard.EButtons.BUTTON_NEXT);
            Wizard.DisableButton(Wizard.EButtons.BUTTON_CLOSE);
            
            // Добавляем хендлер для обработки события завершения диалога.
            this.Disposed += new EventHandler(CREnterResponsePage_Disposed);
        }

        /// <summary>
        /// При нажатии на кнопку Отмена.
        /// </summary>
        public override void OnCancel()
        {
            base.OnCancel();
            // Releases a worker that may be blocked waiting for a response, so it does not stay
            // parked after the page is cancelled.
            TerminateThreads();
        }

        /// <summary>
        /// Subscribed in OnActive, so disposal of the page runs the same cleanup as Cancel.
        /// </summary>
        void CREnterResponsePage_Disposed(object sender, EventArgs e)
        {
            TerminateThreads();
        }

        #endregion

        #region Состояние форм

        /// <summary>
        /// Sets the flag before signalling the event, so the woken callback sees the cancellation
        /// and throws OperationCanceledException instead of reading the text box. Only references
        /// are dropped; the thread is neither joined nor aborted here.
        /// </summary>
        private void TerminateThreads()
        {
            // Устанавливаем признак отмены операции.
            m_IsCancelled = true;

            // Обнуляем событие.
            if (m_Event != null) { m_Event.Set(); }
            // After this, a validate click's Set does nothing, because that handler checks for
            // null.
            m_Event = null;

            // Сбрасываем ссылку на поток.
            m_Thread = null;
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Disables the generate button so a second click cannot start a parallel exchange while
        /// one is pending.
        /// </summary>
        private void btnGenerateChallenge_Click(object sender, EventArgs e)
        {
            Wizard.DisableButton(Wizard.EButtons.BUTTON_CLOSE);
            btnGenerateChallenge.Enabled = false;

            // Any worker still referenced is cancelled before the new one starts.
            if (m_Thread != null) { TerminateThreads(); }
            m_Thread = new Thread(ThreadWork);
            m_Thread.Start();
        }

        /// <summary>
        /// Рабочая функция для потока.
        /// </summary>
        private void ThreadWork()
        {
            // OpenAdminSessionCR calls back into ChallengeReponse, which blocks this thread until
            // the user validates a response or the page cancels. The resulting session is stored
            // in the wizard context.
            try
            {
                // Создаем объект синхронизации работы потоков.
                m_Event = new AutoResetEvent(false);

                // Открываем сессию администратора Вызов-Отклик.
                 WizardContext.TokenSession = WizardHandler.TokenService.OpenAdminSessionCR(WizardContext.PhysicalToken.TokenId,
                                                                                   WizardContext.CRParams.AppletId,
                                                                                   ChallengeReponse);

                // Если операция не отменена.
                if (!m_IsCancelled)
                {
                    // Отображаем инсрукцию с описанием дальнейших действий.
                    InvokeSilent(new GUIThreadDelegate(() =>
                    {
                        // On success only Close is re-enabled; both page buttons stay disabled, so
                        // the session cannot be opened a second time from this page.
                        Wizard.EnableButton(Wizard.EButtons.BUTTON_CLOSE);
                        btnGenerateChallenge.Enabled = false;
                        btnValidateResponse.Enabled = false;

                        MessageBox.Show(this,
                            Localization.Messages.CREnterResponseOfflinePage_CR_OK,
                            Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }));
                }
            }
            catch (OperationCanceledException)
            {
                // Операция была отменена.
            }
            catch (ThreadAbortException)
            {
                // Restores the initial button state so the user can request a new challenge.
                InvokeSilent(new GUIThreadDelegate(() =>
                {
                    btnGenerateChallenge.Enabled = true;
                    btnValidateResponse.Enabled = false;
                }));
            }
            catch (Exception ex)
            {
                // Если задача не отменена...
                if (!m_IsCancelled)
                {
                    // Failures that arrive after cancellation are neither logged nor shown.
                    Logger.Error("Failed to open challenge-response session.", ex);

                    // Отображаем сообщение об ошибке.
                    InvokeSilent(new GUIThreadDelegate(() =>
                    {
                        Wizard.DisableButton(Wizard.EButtons.BUTTON_CLOSE);
                        btnGenerateChallenge.Enabled = true;
                        btnValidateResponse.Enabled = false;

                        // A CAPIAdapterException whose ID marks an applet without
                        // challenge-response support gets its own message; every other error keeps
                        // the generic one.
                        string errMess = Localization.Messages.CREnterResponseOfflinePage_CR_Failed;

                        //!!! Проверяем идентификатор ошибки CAPI, если CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR
                        //то выдаем другое сообщение
                        if ((ex is CAPIAdapterException) &&
                            ((ex as CAPIAdapterException).ID == CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR))
                        {
                            errMess = Localization.Messages.CREnterResponseOfflinePage_AppletNotSupportCR;
                        }

                        ErrorMessageBox.Show(this,
                            ex, errMess,
                            Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        // Clearing the challenge makes a later validate click report that a
                        // challenge must be generated first.
                        lbChallenge.Text = string.Empty;
                        txResponse.Text = string.Empty;
                    }));
                }
            }
            finally
            {
                // Сбрасываем ссылку на поток.
                m_Thread = null;
            }
        }

        /// <summary>
        /// Получение ответа на запрос.
        /// </summary>
        /// <param name="challenge">Запрос</param>
        /// <returns>Ответ</returns>
        private string ChallengeReponse(string challenge)
        {
            // Если поток ещё не был завершен...
            if (!m_IsCancelled)
            {
                // Runs on the worker. The challenge is shown and the validate button enabled on
                // the UI thread before the wait begins.
                InvokeSilent(new GUIThreadDelegate(() =>
                {
                    lbChallenge.Text = challenge;

                    btnValidateResponse.Enabled = true;
                    btnGenerateChallenge.Enabled = false;
                }));

                // Ожидаем ввода ответа пользователем.
                if (m_Event != null) { m_Event.WaitOne(); }

                // Stays null if the marshalled read fails, because InvokeSilent swallows the
                // error; null is then returned to the service.
                string respText = null;
                // Если поток ещё не был завершен...
                if (!m_IsCancelled)
                {
                    InvokeSilent(new GUIThreadDelegate(() =>
                    {
                        respText = txResponse.Text;
                    }));
                }
                else
                {
                    // Reached when the wait was released by TerminateThreads rather than by
                    // validation. If this exception propagates out of the token service,
                    // ThreadWork catches it and shows nothing.
                    throw new OperationCanceledException();
                }

                return respText;
            }
            else
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Runs on the UI thread. The three checks run in order, and only input that passes all of
        /// them signals the waiting callback. For example, with a challenge shown but an empty text
        /// box, the second check shows a prompt and returns, so the callback keeps waiting.
        /// </summary>
        private void btnValidateResponse_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(lbChallenge.Text))
            {
                MessageBox.Show(this,
                    Messages.CREnterResponseOfflinePage_GenerateRequest,
                    Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            if (string.IsNullOrEmpty(txResponse.Text))
            {
                MessageBox.Show(this,
                   Messages.CREnterResponseOfflinePage_EnterResponse,
                    Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            if (!Helpers.OnlyHexInString(txResponse.Text))
            {
                MessageBox.Show(this,
                   Messages.CREnterResponseOfflinePage_InvalidResponse,
                    Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            //Сигнализируем о вводе
            if (m_Event != null) { m_Event.Set(); }
        }

        /// <summary>
        /// Copies the displayed challenge to the clipboard. It does nothing when no challenge is
        /// shown and reports clipboard errors in a warning box.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(lbChallenge.Text)) Clipboard.SetText(lbChallenge.Text);
            }
            catch (Exception ex)
            {
                ErrorMessageBox.Show(this,
                   ex, Localization.Messages.CREnterResponseOfflinePage_BufferCopyError,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Puts clipboard text into the response box only if it passes the same hex check used on
        /// validation. It does not signal the worker, so the user still has to press validate.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                string buf_text = Clipboard.GetText();
                if (!Helpers.OnlyHexInString(buf_text))
                {
                    MessageBox.Show(this,
                        Messages.CREnterResponseOfflinePage_InvalidResponseInBuffer,
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return;
                }

                txResponse.Text = buf_text;
            }
            catch (Exception ex)
            {
                ErrorMessageBox.Show(this,
                   ex, Localization.Messages.CREnterResponseOfflinePage_BufferPasteError,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        /// <summary>
        /// Marshals a call to the UI thread synchronously. Any exception, whether from Invoke
        /// itself or rethrown from the delegate, is discarded and null is returned; no caller here
        /// uses the return value.
        /// </summary>
        public object InvokeSilent(Delegate method)
        {
            try
            {
                return Invoke(method);
            }
            catch (Exception)
            {
                //ignore.
            }
            return null;
        }

        #region Nested types

        /// <summary>
        /// Parameterless delegate type for the lambdas passed to InvokeSilent, which takes a
        /// Delegate and so cannot accept a bare lambda.
        /// </summary>
        private delegate void GUIThreadDelegate();

        #endregion
    }
}
