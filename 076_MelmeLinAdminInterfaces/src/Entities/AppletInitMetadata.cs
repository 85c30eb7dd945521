/*
 * Data contract for one applet setting: its Id, a default value kept as a string, and integer Min
 * and Max bounds. No code here ties DefaultValue to that range.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Указывает параметры Id, (дефолтное значение), min и max значение для настроек апплета
	/// </summary>
	[DataContract]
	public class AppletInitMetadata : IProfileMetadataExtension
	{
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public string DefaultValue { get; set; }
		[DataMember]
		public int Min { get; set; }
		[DataMember]
		public int Max { get; set; }
	}
}
