using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	/// <summary>
	/// Extends InstalledCertificateObject with the certificate bytes and a private-key flag. Body
	/// holds the raw certificate as returned by the workstation.
	/// </summary>
	[DataContract]
	public class InstalledCertificateObjectContent : InstalledCertificateObject {
		[DataMember]
		public byte[] Body { get; set; }

		[DataMember]
		public bool HasPrivateKey { get; set; }

		/// <remarks>
		/// Только для хранилища типа <see cref="StoreType.File"/>.
		/// Указывает имя файла, из которого хранилище получило сертификат.
		/// </remarks>		
		[DataMember]
		public string File { get; set; }

		[DataMember]
		public string UserName { get; set; }
	}
}
