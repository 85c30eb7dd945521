/*
 * Moves card readers between the integration manager and XML token data. Export and unregister
 * pass straight to the proxy's current Instance. Import builds a CardReader entity from the XML
 * fields, hands it over and returns the proxy's result.
 */
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Common.UI.Wizards.Tokens {
    public class CardReaderImportExportHandler : IEntityImportExportHandler {
        private IIntegrationManagerProxy _proxy;

        public CardReaderImportExportHandler(IIntegrationManagerProxy proxy) {
            _proxy = proxy;
        }

        public TokenEntityType Type {
            // Identifies this handler as the one for TokenEntityType.CardReader entities.
            get { return TokenEntityType.CardReader; }
        }

        public ITokenEntity ExportEntity(int tokenModelId, string tokenGlobalId, string password) {
            var exportCardReader = _proxy.Instance.ExportCardReader(tokenModelId, tokenGlobalId);
            return exportCardReader;
        }

        public void DeleteEntity(int id) {
            _proxy.Instance.UnRegisterCardReader(id);
        }


        public bool ImportEntity(int accountSystemId, string parentObjectId, int tokenModelId, XmlToken xmlToken, string password
            ) {
            // Usnp becomes the global id and DateTime the manufacture date, while the account
            // system id and parent object id are copied from the caller's arguments.
            var cardReader = new CardReader() {
                TokenModelId = tokenModelId,
                GlobalId = xmlToken.Usnp,
                ManufactureDate = xmlToken.DateTime,
                AccountSystemId = accountSystemId,
                ParentObjectId = parentObjectId,
            };

            return _proxy.Instance.ImportCardReader(cardReader);
        }
    }
}
