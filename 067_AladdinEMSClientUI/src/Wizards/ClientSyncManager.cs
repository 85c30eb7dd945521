/*
 * Runs a token synchronization through an enroll extension rather than a wizard UI. The
 * constructor builds a sync-type wizard context from the server and physical tokens and keeps the
 * handler and parent form. ProcessSync then fetches the extension from the handler's extension
 * manager and passes this manager to it. Any failure, including a missing extension, ends in a
 * false return with the exception kept.
 */
using System;
using System.Windows.Forms;
using log4net;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;

namespace Aladdin.EMS.Client.UI.Wizards
{
    /// <summary>
    /// Синхронизация токена пользователя с сервером без мастера: контекст мастера синхронизации
    /// для серверного и физического токена, шаг синхронизации выполняет расширение
    /// "TOKEN_ENROLL_EXTENSION" (обмен командами с сервером), его отчет остается в контексте.
    /// Ошибка шага сохраняется в контексте и в LastException.
    /// </summary>
    public class ClientSyncManager : ClientEnrollManagerBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ClientSyncManager));

        public ClientSyncManager(IWizardHandler handler, ITokenEntity serverToken, IPhysicalToken physicalToken, IWin32Window parentForm)
        {
            m_WizardHandler = handler;
            // A server token with no UserId gives a context UserId of 0.
            m_WizardContext = new TokenWizardContext
            {
                UserId = serverToken.UserId.GetValueOrDefault(),
                TokenWizardType = TokenWizardType.Sync,
                TokenAlreadySelected = true,
                Token = (Token)serverToken,
                PhysicalToken = physicalToken
            };
            m_ParentForm = parentForm;
        }

        public bool ProcessSync()
        {
            try
            {
                // Cleared first, so a success after an earlier failure leaves no stale exception.
                LastException = null;
                var extensionManager = m_WizardHandler.ExtensionManager;
                var extension = extensionManager == null ? null : extensionManager.GetExtension<IEnrollWizardExtension>("TOKEN_ENROLL_EXTENSION");
                // A null extension manager and an unregistered extension both end here and in the
                // catch below.
                if (extension == null)
                    throw new InvalidOperationException("TOKEN_ENROLL_EXTENSION is not registered");
                extension.ExecuteEnrollExtension(this);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(@"Error on ProcessSync", ex);
                LastException = ex;
                m_WizardContext.Exception = ex;
                return false;
            }
        }
    }
}
