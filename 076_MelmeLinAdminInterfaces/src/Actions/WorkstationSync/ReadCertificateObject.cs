using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	/// <summary>
	/// A certificate to read, located by store and thumbprint. For file stores it is also located
	/// by file name.
	/// </summary>
	[DataContract]
	public class ReadCertificateObject : ICertificateObjectIdentifier {
		[DataMember]
		public int Store { get; set; }

		[DataMember]
		public string Thumbprint { get; set; }

		/// <remarks>
		/// Только для хранилища типа <see cref="StoreType.File"/>.
		/// Указывает имя файла, из которого необходимо прочитать сертификат(ы).
		/// </remarks>		
		[DataMember]
		public string File { get; set; }
	}
}
