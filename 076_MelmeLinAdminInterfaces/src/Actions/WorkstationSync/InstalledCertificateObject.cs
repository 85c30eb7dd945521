using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
	/// <summary>
	/// Identifies an installed certificate by store and thumbprint, plus a file name for file
	/// stores.
	/// </summary>
	[DataContract]
	public class InstalledCertificateObject  {
		[DataMember]
		public int Store { get; set; }

		[DataMember]
		public string Thumbprint { get; set; }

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
