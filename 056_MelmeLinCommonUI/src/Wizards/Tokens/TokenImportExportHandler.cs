/*
 * Moves tokens between the integration manager and XML token data through the proxy's current
 * Instance. Export passes the password along, and unregister removes a token by id. Import maps
 * the XML token and its applets to Token and Applet entities, then sends them with the password.
 */
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using System;
using System.Linq;

namespace MelmeLin.Common.UI.Wizards.Tokens {
    public class TokenImportExportHandler : IEntityImportExportHandler {
        private IIntegrationManagerProxy _proxy;

        public TokenImportExportHandler(IIntegrationManagerProxy proxy) {
            _proxy = proxy;
        }

        public TokenEntityType Type {
            get { return TokenEntityType.Token; }
        }

        public ITokenEntity ExportEntity(int tokenModelId, string tokenGlobalId, string password) {
            var exportToken = _proxy.Instance.ExportToken(tokenModelId, tokenGlobalId, password);
            return exportToken;
        }

        public void DeleteEntity(int id) {
            _proxy.Instance.UnRegisterToken(id);
        }

        public bool ImportEntity(int accountSystemId, string parentObjectId, int tokenModelId, XmlToken xmlToken, string password) {
            // Usnp, Usnv, Cipf and Ipfa map to GlobalId, BodyId, SkziId and SziId, while the
            // account system id and parent object id come from the caller.
            var token = new Token() {
                TokenModelId = tokenModelId,
                GlobalId = xmlToken.Usnp,
                BodyId = xmlToken.Usnv,
                SkziId = xmlToken.Cipf,
                SziId = xmlToken.Ipfa,
                ManufactureDate = xmlToken.DateTime,
                AccountSystemId = accountSystemId,
                ParentObjectId = parentObjectId,
            };

            // Applets are set only when the XML lists at least one; otherwise token.Applets keeps
            // the value it got when the Token was created.
            if (xmlToken.Applets != null && xmlToken.Applets.Any()) {
                // Each XML applet's Serial becomes SerialNumber, and its AdminPIN, Label and
                // GlobalId are copied as they are.
                token.Applets = xmlToken.Applets
                .Select(a => new Applet() {
                    AdminPIN = a.AdminPIN,
                    Label = a.Label,
                    GlobalId = a.GlobalId,
                    SerialNumber = a.Serial,
                })
                .ToArray();
            }

            var importToken = _proxy.Instance.ImportToken(token, password);
            return importToken;
        }
    }
}
