/*
 * Row records for CSV import, one per package and one per license; CsvCryptoDeviceImporter copies
 * their fields into CryptoDevicePackage and CryptoDeviceLicense entities.
 */
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using System;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
  public class CsvCryptoDevicePackage
  {
	 public string Name { get; set; }
	 public string Description { get; set; }
	 public string PackageNumber { get; set; }
	 public string DocumentNumber { get; set; }
	 public bool IsCopy { get; set; }
	 public string OriginalNumber { get; set; }
	 public string ReceivedFrom { get; set; }
	 public string MediaType { get; set; }
  }

  public class CsvCryptoDeviceLicense
  {
	 public string SerialNumber { get; set; }
	 public string IssuedName { get; set; }
	 public string GrantedName { get; set; }
	 /// <summary>
	 /// Nullable, so a row without these dates passes null straight into the license entity.
	 /// </summary>
	 public DateTime? IssuedDate { get; set; }
	 public DateTime? ValidFrom { get; set; }
	 public DateTime? ValidTo { get; set; }
  }
}
