/*
 * Creates, replaces or updates a data object on a physical token to carry out a create-data-object
 * sync command. Execute finds the token and takes its first applet. It can fill the command's
 * value with random bytes from the token's default provider. It then searches for matching objects
 * without regard to their value and acts on how many it finds. Exceptions inside the try block
 * come back as an error result holding the message. The constructor records the command type that
 * SupportedCommandType reports.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using Unity.Lifetime;
using Aladdin.EMS.SyncExtension.Localization;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class CreateDataObjectHandler : BaseDataObjectCommandHandler, ITokenCommandHandler
    {
        [Trace(LoggingCategory.Service)]
        public CreateDataObjectHandler()
        {
            // Set here because the field is readonly and can only be assigned at construction.
            m_SupportedCommandType = typeof(CreateDataObjectCommand);
        }

        [Trace(LoggingCategory.Service)]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            var createDataObjectCommand = context.Command as CreateDataObjectCommand;
            // Runs before the try block, so whatever it does on a null command is not turned into
            // an error result by the catch below, which reads the command's fields.
            Helpers.CheckNull(createDataObjectCommand, "createDataObjectCommand");
            try
            {
                IPhysicalToken physicalToken = GetToken(context.TokenService, context.CryptoService, createDataObjectCommand.TokenId);
                TokenDataObject dataObject = null;
                // Only the first applet is used; a token with none fails with a localized message,
                // which the catch returns as an error result.
                ITokenApplet applet = physicalToken.Applets.FirstOrDefault();
                if (applet == null)
                {
                    throw new Exception(Messages.CRUDDataObjectHandler_NoApplets);
                }

                // When application or label is blank, nothing on the token changes and the result
                // is returned with a null DataObject.
                if (!string.IsNullOrWhiteSpace(createDataObjectCommand.Application) && !string.IsNullOrWhiteSpace(createDataObjectCommand.Label))
                {
                    if (createDataObjectCommand.NeedGenerateValue)
                    {
                        // Overwrites the command's Value, so the comparison and the create or
                        // modify calls below all use the generated bytes.
                        createDataObjectCommand.Value = GetRandomData(physicalToken, context.CryptoService, createDataObjectCommand.ValueSize);
                    }

                    TokenDataObjectSearch filter = CreateFilter(createDataObjectCommand);
                    // Clearing the value lets the search find an object with the same attributes
                    // but different content, so it can be modified instead of duplicated.
                    filter.Value = null;
                    TokenDataObject[] tokenDataObjects = context.TokenService.EnumerateDataObjects(physicalToken, applet.AppletId, filter);
                    if (tokenDataObjects.Length == 0)
                    {
                        dataObject = context.TokenService.CreateDataObject(physicalToken, applet.AppletId, createDataObjectCommand.Application,
                                                           createDataObjectCommand.Label, createDataObjectCommand.Value,
                                                           createDataObjectCommand.Private, createDataObjectCommand.Modifiable, createDataObjectCommand.PersistAtToken);
                    }
                    else if (tokenDataObjects.Length > 1)
                    {
                        // With two or more matches, the objects are deleted by the same filter and
                        // one object is created in their place.
                        context.TokenService.DeleteDataObject(physicalToken, applet.AppletId, filter);
                        dataObject = context.TokenService.CreateDataObject(physicalToken, applet.AppletId, createDataObjectCommand.Application,
                                                           createDataObjectCommand.Label, createDataObjectCommand.Value,
                                                           createDataObjectCommand.Private, createDataObjectCommand.Modifiable, createDataObjectCommand.PersistAtToken);
                    }
                    else
                    {
                        TokenDataObject existingDataObject = tokenDataObjects.First();
                        // With exactly one match, the object is modified only if its bytes differ,
                        // so equal bytes leave DataObject null. A null command Value makes
                        // SequenceEqual throw, and the catch then returns an error result.
                        if (!createDataObjectCommand.Value.SequenceEqual(existingDataObject.Value))
                        {
                            dataObject = context.TokenService.ModifyDataObject(physicalToken, applet.AppletId, filter, createDataObjectCommand.Value);
                        }
                    }
                }

                return new CreateDataObjectCommandResult()
                {
                    ConnectorId = createDataObjectCommand.ConnectorId,
                    TokenId = createDataObjectCommand.TokenId,
                    TokenObjectInternalId = createDataObjectCommand.TokenObjectInternalId,
                    DataObject = dataObject,
                    SerialNumber = GetSerialNumber(physicalToken)
                };
            }
            catch (Exception e)
            {
                // Carries the same connector, token and object ids as a success result, plus the
                // exception message.
                return new ErrorSyncCommandResult()
                {
                    Command = createDataObjectCommand,
                    ConnectorId = createDataObjectCommand.ConnectorId,
                    TokenId = createDataObjectCommand.TokenId,
                    TokenObjectInternalId = createDataObjectCommand.TokenObjectInternalId,
                    ErrorInfo = e.Message
                };
            }
        }

        [Trace(LoggingCategory.Service)]
        private TokenDataObjectSearch CreateFilter(CreateDataObjectCommand command)
        {
            // Includes the private, modifiable and token flags, so an object that differs only in
            // a flag does not count as a match.
            return new TokenDataObjectSearch
            {
                Application = command.Application,
                Label = command.Label,
                Modifiable = command.Modifiable,
                Private = command.Private,
                Token = command.PersistAtToken,
                Value = command.Value
            };
        }

        [Trace(LoggingCategory.Service)]
        private byte[] GetRandomData(IPhysicalToken physicalToken, ICryptoService cryptoService, int size)
        {
            // Without a default provider no random data can be drawn, so the method throws
            // instead; Execute catches the exception.
            if (physicalToken.DefaultNortaViovider == null)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_DEFAULT_CRYPTO_PROVIDER_NOT_FOUND);
            }

            // The size is passed through unchecked, and the token's default provider is chosen by
            // its name.
            return cryptoService.GetRandomData(physicalToken.DefaultNortaViovider.Name, size);
        }

        [Trace(LoggingCategory.Service)]
        public Type SupportedCommandType
        {
            get
            {
                return m_SupportedCommandType;
            }
        }

        private readonly Type m_SupportedCommandType;
    }
}
