/*
 * Handles one token entity kind, named by Type: it exports by token model and global id, imports
 * under an account system and parent object, and deletes by id.
 */
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public interface IEntityImportExportHandler
    {
        TokenEntityType Type { get; }

        ITokenEntity ExportEntity(int tokenModelId, string tokenGlobalId, string password);

        void DeleteEntity(int id);

        bool ImportEntity(int accountSystemId, string parentObjectId, int tokenModelId, XmlToken xmlToken, string password);
    }
}
