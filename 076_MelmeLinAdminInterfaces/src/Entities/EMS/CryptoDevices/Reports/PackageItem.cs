/*
 * Flattens a crypto device package into a report row. Each field is both a data member and an XML
 * element and carries a BookmarkValue attribute, some with TruncateDateTime or Concatenate set. Id
 * and the fixed object type are left out of the XML. The main constructor copies the package
 * fields and turns the IsCopy and Enabled flags into Russian text labels. It takes the responsible
 * user name from the userName argument when given, otherwise from responsibleUser. When no device
 * type is passed, the device type name is an empty string.
 */
#region

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.Entities.Printing;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
	public class PackageItem : ICryptoObjectItem, IExecutorAccountName
	{
		#region Fields

		/// <summary>
		/// XmlIgnore keeps Id and CryptoObjectType out of XML output, while they stay data members.
		/// </summary>
		[DataMember]
		[XmlIgnore]
		public int Id { get; set; }

		[DataMember]
		[XmlIgnore]
		public CryptoObjectType CryptoObjectType
		{
			// Always Package; the property has no setter.
			get { return CryptoObjectType.Package; }
		}

		/// <summary>
		/// Номер учетной записи (№).
		/// </summary>
		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string DocumentNumber { get; set; }

		/// <summary>
		/// Дата (Дата выдачи).
		/// </summary>
		[DataMember]
		[XmlElement]
		[BookmarkValue(TruncateDateTime = true)]
		public DateTime DocumentCreatedDate { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue(TruncateDateTime = true)]
		public DateTime ActionDate { get; set; }

		/// <summary>
		/// Фамилия, И.О. (ФИО).
		/// </summary>
		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string ExecutorAccountName { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue(Concatenate = true)]
		public string Name { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue(Concatenate = true)]
		public string PackageNumber { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue(Concatenate = true)]
		public string PackageDocumentNumber { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string Location { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string IsCopy { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string OriginalNumber { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string OriginalName { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string OriginalDocumentNumber { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string ResponsibleUserName { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string Enabled { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue(TruncateDateTime = true)]
		public DateTime? DestroyDate { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string ReceivedFrom { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string MediaType { get; set; }

		[DataMember]
		[XmlElement]
		[BookmarkValue]
		public string CryptoDeviceType { get; set; }

		#endregion

		#region Public methods

		public PackageItem()
		{
		}

		/// <summary>
		/// package is dereferenced at once, so it must not be null, while responsibleUser and
		/// cryptoDeviceType may be null. DocumentNumber, DocumentCreatedDate, ActionDate and
		/// ExecutorAccountName are not set here, so the dates keep DateTime.MinValue until
		/// assigned.
		/// </summary>
		public PackageItem(CryptoDevicePackage package, CryptoDeviceType cryptoDeviceType, ResponsibleUser responsibleUser, string userName)
		{
			Id = package.Id;
			Name = package.Name;
			PackageNumber = package.PackageNumber;
			PackageDocumentNumber = package.DocumentNumber;
			Location = package.Location;
			IsCopy = package.IsCopy ? "Копия" : "Оригинал";
			OriginalNumber = package.OriginalNumber;
			OriginalName = package.OriginalName;
			OriginalDocumentNumber = package.OriginalDocumentNumber;
			Enabled = package.Enabled ? "Да" : "Нет";
			DestroyDate = package.DeletedDate;
			ReceivedFrom = package.ReceivedFrom;
			MediaType = package.MediaType;
			// A non-empty userName takes priority. If it is null or empty and responsibleUser is
			// null, ResponsibleUserName stays null.
			if (!string.IsNullOrEmpty(userName))
			{
				ResponsibleUserName = userName;
			}
			else if (responsibleUser != null)
			{
				ResponsibleUserName = responsibleUser.UserName;
			}
			// A null device type gives an empty string rather than null.
			CryptoDeviceType = cryptoDeviceType != null ? cryptoDeviceType.Name : string.Empty;
		}

		#endregion
	}
}
