/*
 * Declares what a wizard needs from its host: lookups of users, tokens and card readers, a
 * three-step action exchange, access checks, audit publishing, synchronization and
 * challenge-response helpers, and document printing. IsAdminContext reports whether the host runs
 * in an admin context. The action methods chain by type: BeginAction returns data for the client,
 * ProcessAction takes data from the client and answers through a bool and its out parameter, and
 * FinishAction returns the resulting ActionType.
 */
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument;

namespace MelmeLin.Common.UI.Wizards
{
    public interface IWizardHandler
    {
        void Execute(TokenWizardContext context);

        MelmeLin.Common.Interfaces.IExtensionManager ExtensionManager { get; }

        bool IsAdminContext
        {
            get;
        }

        User GetUserById(int userId);

        Token GetTokenByGlobalId(int tokenModelId, string globalId);

        CardReader GetCardReaderByGlobalId(int tokenModelId, string globalId);

        ActionDataToClient BeginAction(ActionParams actionParams);

        bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);

        ActionType FinishAction(ActionDataToServer dataToServer);

        TokenModel[] TokenModels { get; }

        bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem);

        string GenerateResponseByChallenge(string challenge, int tokenId, int appletId);

        MelmeLin.Common.Tokens.ITokenService TokenService { get; }

        MelmeLin.Common.Crypto.ICryptoService CryptoService { get; }

        /// <summary>
        /// targetUserId defaults to 0, not null, so callers who omit it still pass a concrete user
        /// id.
        /// </summary>
        void PublishAdminEvent(AdminEventLog logEntry, string auditCategory = null, int? targetUserId = 0);

        bool GetAccessForOperation(string operationCode);

        bool GetAccessForMethod(string method);

        void PrepareDocumentForPrinting(TokenWizardContext context, string printFlagName, string printTemplateIdName, string documentName);

        void PrintDocumentWithErrorHandling(IPrintingWizardContext wizardContext, IWin32Window owner, bool forcePrint = false);

        string MakeDocument(int normativeDocument);

        /// <summary>
        /// start and size select one page of results, while totalCount reports how many match
        /// overall.
        /// </summary>
        NormativeDocument[] GetNormativeDocuments(NormativeDocumentSearchParam searchParameter, MelmeLin.Common.SmartList.SortParameter sortParameter, int start, int size, out int totalCount);

        int? GetWorkstationAccountId();

        IPrintingHelper PrintingHelper { get; }
    }
}
