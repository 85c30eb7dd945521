/*
 * Carries deletion progress as serialized public fields: a step text, processed and total counts,
 * a maintenance plan state mask and an error text. Total may be 0.
 */
using MelmeLin.Admin.Interfaces.Maintenance;
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Accounts
{
	[DataContract]
	public class DeleteAccountSystemInfo
	{
		[DataMember]
		public String CurrentStep;

		[DataMember]
		public Int32 Processed;

		[DataMember]
		public Int32 Total;

		[DataMember]
		public MaintenancePlanStateMask State;

		[DataMember]
		public String Error;
	}
}
