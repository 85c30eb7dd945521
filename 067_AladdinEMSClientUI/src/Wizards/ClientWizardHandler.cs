/*
 * Base class for client-side token wizard handlers; subclasses supply Execute. The wizard's server
 * calls for users, tokens, card readers, actions, synchronization checks, challenge responses and
 * notifications are forwarded to the user's IClientManager, and extensions come from
 * ControlClient's extension manager. Operator rights are always denied, print preparation and
 * normative documents throw NotSupportedException, and admin events are sent as client
 * notifications. The token and crypto services are created on first use and reused after that.
 */
using System;
using System.Windows.Forms;
using log4net;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Transport;
using NormativeDocument = MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.NormativeDocument;
using Notification = MelmeLin.Transport.Notification;

namespace Aladdin.EMS.Client.UI.Wizards
{
    /// <summary>
    /// Обработчик мастеров токенов на стороне клиента: обращения мастеров к серверу идут через
    /// клиент-менеджер пользователя, расширения берутся из менеджера расширений клиента.
    /// Прав оператора у клиента нет, печать и нормативные документы доступны только администратору.
    /// </summary>
    public abstract class ClientWizardHandler : IWizardHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClientWizardHandler));

        protected readonly IClientManager m_Client;
        /// <summary>
        /// The one-argument constructor leaves this field null.
        /// </summary>
        protected readonly IControlManager m_ControlClient;

        private ITokenService m_TokenService;
        private ICryptoService m_CryptoService;

        // для взаимодействия со службой
        protected ClientWizardHandler(IClientManager client)
        {
            // Only client is checked; the second constructor stores controlClient even when it is
            // null.
            SYRERIX.Common.Helpers.CheckNull(client, "client");
            m_Client = client;
        }

        // для взаимодействия с компонентом управления
        protected ClientWizardHandler(IClientManager client, IControlManager controlClient)
            : this(client)
        {
            m_ControlClient = controlClient;
        }

        // обработка команды
        public abstract void Execute(TokenWizardContext context);

        public IExtensionManager ExtensionManager
        {
            // ControlClient is read on every access, so PrintingHelper looks the extension up
            // again each time.
            get { return ControlClient.ExtensionManager; }
        }

        public bool IsAdminContext
        {
            // Always false, which marks the wizard context as the client's rather than the
            // administrator's.
            get { return false; }
        }

        public User GetUserById(int userId)
        {
            return m_Client.GetUserById(userId);
        }

        public Token GetTokenByGlobalId(int tokenModelId, string globalId)
        {
            return m_Client.GetTokenByGlobalId(tokenModelId, globalId);
        }

        public CardReader GetCardReaderByGlobalId(int tokenModelId, string globalId)
        {
            // The model id is turned into its decimal string and passed after the global id, so
            // model 12 is passed as "12" in the second position.
            return m_Client.GetCardReader(globalId, tokenModelId.ToString());
        }

        public ActionDataToClient BeginAction(ActionParams actionParams)
        {
            return m_Client.BeginAction(actionParams);
        }

        public bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient)
        {
            return m_Client.ProcessAction(dataToServer, out dataToClient);
        }

        public ActionType FinishAction(ActionDataToServer dataToServer)
        {
            return m_Client.FinishAction(dataToServer);
        }

        public TokenModel[] TokenModels
        {
            get { return m_Client.GetTokenModels(); }
        }

        public bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem)
        {
            return m_Client.CheckNeedToSynchronize(tokenId, userId, checkExternalSystem);
        }

        public string GenerateResponseByChallenge(string challenge, int tokenId, int appletId)
        {
            return m_Client.GenerateResponseByChallenge(challenge, tokenId, appletId);
        }

        public ITokenService TokenService
        {
            get
            {
                // Created on the first read; later reads return the same instance.
                return m_TokenService ?? (m_TokenService = new MelmeLin.CryptoCore.TokenService());
            }
        }

        public ICryptoService CryptoService
        {
            get
            {
                return m_CryptoService ?? (m_CryptoService = new MelmeLin.CryptoCore.CryptoService());
            }
        }

        /// <summary>
        /// Журнала администратора у клиента нет: событие уходит на сервер уведомлением клиента.
        /// </summary>
        public void PublishAdminEvent(AdminEventLog logEntry, string auditCategory = null, int? targetUserId = 0)
        {
            Logger.DebugFormat("PublishAdminEvent: {0}, category {1}", logEntry.MessageId, auditCategory);
            m_Client.AddClientNotifications(new[]
                {
                    new Notification
                        {
                            // The fields are copied one to one from the log entry. A null
                            // ApplicationId becomes a null string, and a value such as 5 becomes
                            // "5".
                            EventCategotyCode = logEntry.EventCategoryCode,
                            Type = logEntry.MessageId,
                            EventType = logEntry.EventTypeId,
                            ApplicationId = logEntry.ApplicationId.HasValue ? logEntry.ApplicationId.Value.ToString() : null,
                            ExceptionDetails = logEntry.Exception,
                            Arg1 = logEntry.Arg1,
                            Arg2 = logEntry.Arg2,
                            Arg3 = logEntry.Arg3,
                            Arg4 = logEntry.Arg4
                        }
                });
        }

        public bool GetAccessForOperation(string operationCode)
        {
            // The client grants no operation, and GetAccessForMethod below grants no method,
            // whatever code is asked for.
            return false;
        }

        public bool GetAccessForMethod(string method)
        {
            return false;
        }

        public void PrepareDocumentForPrinting(TokenWizardContext context, string printFlagName, string printTemplateIdName, string documentName)
        {
            // Throws NotSupportedException whatever arguments it is given.
            throw new NotSupportedException("PrepareDocumentForPrinting");
        }

        public void PrintDocumentWithErrorHandling(IPrintingWizardContext wizardContext, IWin32Window owner, bool forcePrint = false)
        {
            var printingHelper = PrintingHelper;
            // Printing is skipped without notice when no IPrintingHelper extension is found or the
            // wizard has no document; forcePrint is passed through unchanged.
            if (printingHelper != null && wizardContext.PrintingDocument != null)
                printingHelper.PrintDocumentWithErrorHandling(wizardContext.PrintingDocument, owner, forcePrint);
        }

        public string MakeDocument(int normativeDocument)
        {
            throw new NotSupportedException("MakeDocument");
        }

        public NormativeDocument[] GetNormativeDocuments(NormativeDocumentSearchParam searchParameter, MelmeLin.Common.SmartList.SortParameter sortParameter, int start, int size, out int totalCount)
        {
            // totalCount is never assigned because the method throws before it can return.
            throw new NotSupportedException("GetNormativeDocuments");
        }

        public int? GetWorkstationAccountId()
        {
            return m_Client.GetWorkstationAccountId();
        }

        public IPrintingHelper PrintingHelper
        {
            // GetExtension is called on each read, and PrintDocumentWithErrorHandling checks the
            // result for null before using it.
            get { return ExtensionManager.GetExtension<IPrintingHelper>(); }
        }
    }
}
