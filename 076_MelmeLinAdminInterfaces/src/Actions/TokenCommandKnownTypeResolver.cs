/*
 * Builds the list of command and result types that this WCF known-type resolver registers for
 * token actions. The types fall into four groups: enrollment commands, enrollment results,
 * read-token sync messages, and sync service/provider messages. GetTypes creates a fresh list on
 * every call, so a caller can change the returned list without affecting later calls. Any new
 * token command or result type must be added to one of these groups before this resolver registers
 * it. Abstract bases are listed alongside their concrete types.
 */
using System;
using System.Collections.Generic;

using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Actions.Sync;


namespace MelmeLin.Admin.Interfaces.Actions {
	/// <summary>
	/// Type resolvers for WCF communication
	/// </summary>
	public class TokenCommandKnownTypeResolver : IKnownTypeResolver {
		/// <summary>
		/// Return all known types for current KnownTypeResolver
		/// </summary>
		/// <returns></returns>
		public IEnumerable<Type> GetTypes() {
			var types = new List<Type>();

			// Enrollment commands, including their shared base EnrollCommandBase, which is
			// registered the same way as the concrete commands.
			types.AddRange(new[] {
                //enrollment commands from web clients
                typeof(EnrollCommandBase), 
                typeof(FormatTokenCommand),
                typeof(InitTokenCommand),
                typeof(GetEnrollContextCommand),
                typeof(SetLabelCommand),
                typeof(EnrollFingerPrintsCommand),
                typeof(ResetPinCommand),
                typeof(CreateAuthenticatorCommand),
				typeof(PrintEnrollDocumentCommand)
            });

			// Results that pair with the enrollment commands above, plus ErrorCommandResult, which
			// has no matching command in this list.
			types.AddRange(new[] {
                //enrollment command results from web clients
                typeof(EnrollCommandResultBase), 
                typeof(FormatTokenCommandResult), 
                typeof(InitTokenCommandResult), 
                typeof(GetEnrollContextCommandResult), 
                typeof(SetLabelCommandResult), 
                typeof(EnrollFingerPrintsCommandResult),
                typeof(ResetPinCommandResult),
                typeof(CreateAuthenticatorCommandResult),
                typeof(ErrorCommandResult),
	            typeof(PrintEnrollDocumentCommandResult)
            });

			// Read-token messages used for enumeration. Unlike the enrollment groups, commands and
			// results are mixed in one array here, including error and stub variants.
			types.AddRange(new[] {
                //sync commands between service and provider
                typeof(ReadTokenCommandBase), 
                typeof(ReadTokenCommandResultBase), 
                typeof(ErrorReadTokenCommandResult), 
                typeof(EnumCertCommand), 
                typeof(EnumDataObjectCommand), 
                typeof(EnumSecurLogonDataCommand),
                typeof(StubReadTokenCommand), 
                typeof(EnumCertCommandResult),
                typeof(EnumDataObjectCommandResult), 
                typeof(EnumSecurLogonDataCommandResult), 
                typeof(StubReadTokenCommandResult), 
            });

			// Token-changing sync messages, user input messages and print messages. Every command
			// in this array has its matching result type in the same array, next to the base types
			// and ErrorSyncCommandResult.
			types.AddRange(new[] {
                //sync service and provider  
                typeof(SyncCommandBase), 
                typeof(SyncCommandResultBase), 
                typeof(ErrorSyncCommandResult), 
                typeof(GenerateKeyPairCommand), 
                typeof(CreateCertRequestCommand), 
                typeof(SetCertCommand),
                typeof(DeleteCertificateCommand),
                typeof(ImportCertBackupCommand),
                typeof(CreateDataObjectCommand), 
                typeof(DeleteDataObjectCommand),

                typeof(GenerateKeyPairCommandResult), 
                typeof(CreateCertRequestCommandResult), 
                typeof(SetCertCommandResult), 
                typeof(DeleteCertificateCommandResult), 
                typeof(ImportCertBackupCommandResult), 
                typeof(CreateDataObjectCommandResult), 
                typeof(DeleteDataObjectCommandResult), 
                typeof(UserInputCommand), typeof(UserInputCommandResult),
                typeof(InputPasswordCommand), 
                typeof(InputPasswordCommandResult),
                typeof(CreateSecurLogonDataCommand),
                typeof(CreateSecurLogonDataCommandResult), 
                typeof(DeleteSecurLogonDataCommand), 
                typeof(DeleteSecurLogonDataCommandResult),
				typeof(PrintDocumentCommand),
				typeof(PrintDocumentCommandResult)
            });

			// The caller receives the groups in order: enrollment commands first, sync
			// service/provider messages last.
			return types;
		}
	}
}
