/*
 * Reply carrying the details of one requested certificate template.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;

namespace Aladdin.EMS.Common.ServerActions
{
	[DataContract]
	public class GetCaTemplateInfoResult : ServerActionResultBase
	{
		[DataMember]
		public TemplateInfo TemplateInfo { get; set; }
	}
}
