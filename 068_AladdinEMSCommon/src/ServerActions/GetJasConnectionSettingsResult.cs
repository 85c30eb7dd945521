/*
 * Result whose single Config member holds the JasConnectionSettings returned for the request.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities.JAS;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetJasConnectionSettingsResult : ServerActionResultBase
    {
		[DataMember]
		public JasConnectionSettings Config { get; set; }
    }
}
