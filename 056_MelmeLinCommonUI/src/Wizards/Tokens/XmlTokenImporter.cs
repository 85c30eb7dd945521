/*
 * Registers or updates parsed XML tokens through an IEntityImportExportHandler, raising Action
 * once per token with Skipped, Registered, Updated or Error. Each token's Model is looked up in
 * the supplied dictionary and must fit the handler's entity type: card-reader models only for
 * card-reader import, other models only for token import. Cancel sets a flag that is checked
 * before each token and cleared when Import starts.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.UI.Localization;
using SYRERIX.Common.Net35Extensions;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
  public class XmlTokenImporter
  {
	 public void Cancel()
	 {
		_cancelled = true;
	 }

	 public event EventHandler<XmlImportTokenEventArgs> Action;

	 protected virtual void OnAction(string model, string globalId, XmlImportTokenEventType eventType, 
	    string message = null)
	 {
		if (Action != null)
		{
		  var e = new XmlImportTokenEventArgs{
			 EventType = eventType, 
			 Model = model, 
			 GlobalId = globalId,
			 Message = message			 
		  };
		  Action(this, e);
		}
	 }

	 protected virtual void OnError(string model, string globalId, Exception ex)
	 {
		if (Action != null)
		{
		  var e = new XmlImportTokenEventArgs{
			 EventType = XmlImportTokenEventType.Error, 
			 Model = model, 
			 GlobalId = globalId, 
			 Exception = ex
		  };
		  Action(this, e);
		}
	 }

	 public void Import(int accountSystemId, string parentObjectId, IEnumerable<XmlToken> xmlTokens, 
		Dictionary<string, TokenModel> tokenModels, string password, IEntityImportExportHandler importHandler)
	 {
		_cancelled = false;
		foreach (var xmlToken in xmlTokens)
		{
		  if (_cancelled)
			 return;
		  TokenModel tokenModel = null;
		  // The guard is needed because Dictionary.TryGetValue throws on a null key; a null or
		  // unknown model is reported as Skipped, with a message chosen by the handler type.
		  if (xmlToken.Model != null)
			 tokenModels.TryGetValue(xmlToken.Model, out tokenModel);
		  if (tokenModel == null)
		  {
			 OnAction(xmlToken.Model, xmlToken.Usnp, 
				XmlImportTokenEventType.Skipped, 
				importHandler.Type == TokenEntityType.Token ?
					 Messages.XmlTokenImporter_Import_UnknownTokenModelType :
					 Messages.XmlTokenImporter_Import_UnknownCardReaderModelType);
			 continue;
		  }

		  // Uses CardReader.IsCardReader: a card-reader model during token import, or any other
		  // model during reader import, is skipped with the model description in the message.
		  if (importHandler.Type == TokenEntityType.Token && CardReader.IsCardReader(tokenModel))
		  {
			 OnAction(xmlToken.Model, xmlToken.Usnp,
				XmlImportTokenEventType.Skipped,
				string.Format(Messages.XmlTokenImporter_Import_UnsupportedTokenModelType, tokenModel.Description));
			 continue;
		  }

		  if (importHandler.Type == TokenEntityType.CardReader && !CardReader.IsCardReader(tokenModel))
		  {
			 OnAction(xmlToken.Model, xmlToken.Usnp,
				XmlImportTokenEventType.Skipped,
				string.Format(Messages.XmlTokenImporter_Import_UnsupportedCardReaderModelType, tokenModel.Description));
			 continue;
		  }

		  bool isRegistered = false;
		  try
		  {
			 // The handler's bool decides the outcome: true is reported as Registered, false as
			 // Updated.
			 isRegistered = importHandler.ImportEntity(accountSystemId, parentObjectId, tokenModel.Id, xmlToken, password);
		  }
		  catch (FaultException<ServiceExceptionDetail> ex)
		  {
			 // A service cryptography fault is wrapped in an ArgumentException with the admin PIN
			 // decryption message, and the fault is kept as the inner exception; other faults are
			 // reported as they are.
			 if (ex.Detail.ID == EAPException.E_EAP_CRYPTOGRAPHY_ERROR)
			 {
				OnError(xmlToken.Model, xmlToken.Usnp, new ArgumentException(Messages.XmlTokenImporter_Import_ErrorDecryptAdminPin, ex));
			 }
			 else
			 {
				OnError(xmlToken.Model, xmlToken.Usnp, ex);
			 }
			 continue;
		  }
		  catch (Exception ex)
		  {
			 OnError(xmlToken.Model, xmlToken.Usnp, ex);
			 continue;
		  }

		  if (isRegistered)
		  {
			 OnAction(xmlToken.Model, xmlToken.Usnp, XmlImportTokenEventType.Registered);
		  }
		  else
		  {
			 OnAction(xmlToken.Model, xmlToken.Usnp, XmlImportTokenEventType.Updated);
		  }
		}
	 }

	 private bool _cancelled = false;
  }
}
