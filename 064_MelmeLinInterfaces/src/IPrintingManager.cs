/*
 * Declares a session-bound WCF contract for print templates. Templates can be listed by type,
 * created, read, updated and deleted. A template's PrintTemplateInfo metadata and its binary
 * content always travel as separate arguments. MakeDocument takes a stored template id and an
 * array of bookmark values and returns a string. Two further operations return custom bookmark
 * items for a user in an account system, and a string-to-string dictionary. Every operation is
 * tagged with an EamActionAttribute naming one action constant.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.Printing;
using System.Collections.Generic;
using System.ServiceModel;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// SessionMode.Required means WCF will host or call this contract only over a binding that
    /// supports sessions.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IPrintingManager
    {
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateView)]
        PrintTemplateType[] GetPrintTemplateTypes();

        /// <summary>
        /// The metadata and the content arrive as separate arguments, a PrintTemplateInfo plus a
        /// byte array. This is the only template operation that sets SkipUserCheck.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateCreate,
            SkipUserCheck = true)]
        int CreatePrintTemplate(PrintTemplateInfo template, byte[] data);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateView)]
        PrintTemplateInfo[] GetPrintTemplates();

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateView)]
        PrintTemplateInfo[] GetPrintTemplatesOfType(string printTemplateTypeCode);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateView)]
        PrintTemplateInfo GetPrintTemplateById(int printTemplateId);

        /// <summary>
        /// Template content is fetched by its own call, apart from the PrintTemplateInfo returned
        /// by the reads above.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateView)]
        byte[] GetPrintTemplateData(int printTemplateId);

        /// <summary>
        /// Takes the same info-plus-bytes pair as CreatePrintTemplate.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateEdit)]
        void UpdatePrintTemplate(PrintTemplateInfo template, byte[] data);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateDelete)]
        void DeletePrintTemplate(int printTemplateId);

        /// <summary>
        /// Uses only the view action, although it takes the stored template and the bookmark values
        /// and returns the result as a string.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PrintTemplateView)]
        string MakeDocument(int printTemplateId, BookmarkValue[] bookmarks);

        /// <summary>
        /// This operation and the next use the PKI credential printing action rather than a print
        /// template action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PKITokenCredentialPrintingUpdate)]
        List<CustomBookmarkValueItem> GetCustomAttributes(int userId, int primaryAccountSystemId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.PKITokenCredentialPrintingUpdate)]
        Dictionary<string, string> GetCertificateDnMappings();
    }
}
