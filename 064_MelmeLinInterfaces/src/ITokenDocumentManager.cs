/*
 * Declares a session-bound WCF contract that creates token documents and reads them by id or
 * through a paged, sorted search. Creation has its own action, while both reads use TokenView.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.Tokens.Documents;
using MelmeLin.Common.SmartList;
using System.ServiceModel;

namespace MelmeLin.Interfaces
{
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ITokenDocumentManager
    {
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenDocumentCreate)]
        int CreateTokenDocument(TokenDocument document);

        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.TokenView)]
        TokenDocument GetTokenDocumentById(int tokenDocumentId);

        /// <summary>
        /// Returns up to size documents starting at start, with the overall count returned through
        /// the out parameter totalCount.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.TokenView)]
        TokenDocument[] GetTokenDocuments(TokenDocumentSearchParam searchParameter, SortParameter sortParameter, int start, 
            int size, out int totalCount);
    }
}
