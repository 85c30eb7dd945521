/*
 * Validation result: an IsValid flag plus a Status string, both sent as data members.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class ValidateCertificateResult: ServerActionResultBase
    {
		[DataMember]
		public Boolean IsValid { get; set; }

        [DataMember]
        public String Status { get; set; }
    }
}
