/*
 * Lists the workstation command and result types for WCF known-type resolution, separately from
 * the token command resolver. GetTypes returns a new list on each call in this order: five
 * commands, their five results in the same order, then the shared base types and the error result.
 * A new workstation command needs its type added to the first array and its result type to the
 * second.
 */
using System;
using System.Collections.Generic;

using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Actions;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	/// <summary>
	/// Type resolvers for WCF communication
	/// </summary>
	public class WorkstationCommandKnownTypeResolver : IKnownTypeResolver {
		/// <summary>
		/// Return all known types for current KnownTypeResolver
		/// </summary>
		/// <returns></returns>
		public IEnumerable<Type> GetTypes() {
			var types = new List<Type>();

			types.AddRange(new[] {
                //WorkstationCommands
				typeof(EnumCryptoDeviceObjectsCommand),
				typeof(UpdateCryptoDeviceLicensesCommand),
				typeof(EnumCertificateObjectsCommand),
                typeof(ReadCertificateObjectsCommand),
				typeof(DeleteCertificateObjectsCommand),
			});

			types.AddRange(new[] {
                //WorkstationCommandResults
				typeof(EnumCryptoDeviceObjectsCommandResult),
				typeof(UpdateCryptoDeviceLicensesCommandResult),
				typeof(EnumCertificateObjectsCommandResult),
                typeof(ReadCertificateObjectsCommandResult),
				typeof(DeleteCertificateObjectsCommandResult),
			});

			// Base types and the generic error result, registered alongside the concrete commands
			// and results.
			types.AddRange(new[] {
				typeof(WorkstationCommand),
				typeof(WorkstationCommandResult),
				typeof(ErrorWorkstationCommandResult)
			});

			return types;
		}
	}
}
