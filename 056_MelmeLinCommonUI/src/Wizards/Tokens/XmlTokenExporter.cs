/*
 * Exports tokens through an IEntityImportExportHandler into an XML file, then deletes the exported
 * entities, reporting each step through the Action event. Export turns each non-null exported
 * entity into an XmlToken with its applets, writes all collected tokens in one call, and only then
 * deletes them. Cancel sets a flag that is read before each token, so tokens already exported are
 * still written and deleted. OnAction and OnError build the event args and do nothing when no
 * handler is attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.Common.Net35Extensions;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Exception is filled only by OnError and Message only by OnAction callers that pass one;
    /// Model and GlobalId name the token in every event.
    /// </summary>
    public class XmlExportTokenEventArgs : EventArgs
    {
        public XmlExportTokenEventType EventType;
        public Exception Exception;
        public string Model;
        public string GlobalId;
        public string Message;
    }

    public class XmlTokenExporter
    {
        /// <summary>
        /// The flag is reset at the start of each Export, so a Cancel issued before Export starts
        /// has no effect.
        /// </summary>
        private bool _cancelled;

        public void Cancel()
        {
            _cancelled = true;
        }

        public event EventHandler<XmlExportTokenEventArgs> Action;

        protected virtual void OnAction(string model, string globalId, XmlExportTokenEventType eventType, string message = null)
        {
            // Copying the delegate to a local keeps a handler removed after the null check from
            // causing a NullReferenceException.
            var action = Action;
            if (action == null)
                return;

            var eventArgs = new XmlExportTokenEventArgs
            {
                EventType = eventType,
                Model = model,
                GlobalId = globalId,
                Message = message
            };

            action(this, eventArgs);
        }

        protected virtual void OnError(string model, string globalId, Exception ex)
        {
            var action = Action;
            if (action == null)
                return;
            var eventArgs = new XmlExportTokenEventArgs
            {
                EventType = XmlExportTokenEventType.Error,
                Model = model,
                GlobalId = globalId,
                Exception = ex
            };

            action(this, eventArgs);
        }

        public void Export(ITokenEntity[] tokens, Dictionary<int, TokenModel> tokenModels, string fileName, string password, IEntityImportExportHandler exportHandler)
        {
            _cancelled = false;
            var xmlTokens = new List<XmlToken>();

            // Deletion waits until after the file is written, so if writing throws, no entity is
            // deleted.
            var toDelete = new List<ITokenEntity>();
            foreach (var token in tokens)
            {
                if (_cancelled)
                    break;

                // The dictionary indexer throws KeyNotFoundException for an unknown model id, and
                // this lookup is outside the try, so it ends the whole export.
                var tokenModel = tokenModels[token.TokenModelId];
                ITokenEntity exportedToken = null;
                try
                {
                    exportedToken = exportHandler.ExportEntity(token.TokenModelId, token.GlobalId, password);
                    // A null result adds nothing to the file or the delete list, yet the token
                    // still reaches the Exported event below.
                    if (exportedToken != null)
                    {
                        var xmlToken = new XmlToken();
                        xmlToken.Model = tokenModel.Name;
                        xmlToken.Usnp = token.GlobalId;
                        xmlToken.Usnv = exportedToken.BodyId;
                        xmlToken.DateTime = exportedToken.ManufactureDate;
                        xmlToken.Cipf = exportedToken.SkziId;
                        xmlToken.Ipfa = exportedToken.SziId;

                        xmlTokens.Add(xmlToken);

                        if (exportedToken.Applets != null && exportedToken.Applets.Any())
                        {
                            xmlToken.Applets = exportedToken.Applets.Select(a => new XmlApplet
                            {
                                AdminPIN = a.AdminPIN,
                                Label = a.Label,
                                GlobalId = a.GlobalId,
                                Serial = a.SerialNumber
                            }).ToArray();
                        }

                        toDelete.Add(exportedToken);
                    }
                }
                catch (Exception ex)
                {
                    OnError(tokenModel.Name, token.GlobalId, ex);
                    // continue skips the Exported event, so each processed token raises either
                    // Error or Exported, never both.
                    continue;
                }
                OnAction(tokenModel.Name, token.GlobalId, XmlExportTokenEventType.Exported);
            }

            // An existing file at fileName is removed before writing, even when xmlTokens is
            // empty.
            if (File.Exists(fileName))
                File.Delete(fileName);

            XmlTokenHelper.WriteToXml(exportHandler.Type, fileName, xmlTokens);

            foreach (var exportedToken in toDelete)
            {
                try
                {
                    // Deletion uses the exported entity's Id and TokenModel; service faults become
                    // DeleteError events with the fault message, other exceptions become Error
                    // events, and the loop goes on.
                    exportHandler.DeleteEntity(exportedToken.Id);
                    OnAction(exportedToken.TokenModel.Name, exportedToken.GlobalId, XmlExportTokenEventType.Deleted);
                }
                catch (FaultException<ServiceExceptionDetail> ex)
                {
                    OnAction(exportedToken.TokenModel.Name, exportedToken.GlobalId, XmlExportTokenEventType.DeleteError, ex.Message);
                }
                catch (Exception ex)
                {
                    OnError(exportedToken.TokenModel.Name, exportedToken.GlobalId, ex);
                }
            }
        }
    }
}
