/*
 * Mutable state carried between crypto-device wizard steps: the chosen wizard type, device,
 * license and device type, the list of available types, the target account system and parent
 * object, plus an Exception slot for a failed step.
 */
using MelmeLin.Admin.Interfaces.Context;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using System;
using System.Collections.Generic;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
  public class CryptoDeviceWizardContext : Tokens.TokenWizardContext
  {
	 public bool IsValid { get; set; }

	 public CryptoDeviceWizardType CryptoDeviceWizardType { get; set; }
	 public CryptoDevice CryptoDevice { get; set; }
	 public CryptoDeviceLicense CryptoDeviceLicense { get; set; }

	 /// <summary>
	 /// Stored apart from CryptoDeviceType below; nothing here keeps the id and the object in step,
	 /// so set both together.
	 /// </summary>
	 public int CryptoDeviceTypeId { get; set; }
	 public CryptoDeviceType CryptoDeviceType { get; set; }

	 public string CryptoDeviceNumber { get; set; }
	 public int AccountSystemId { get; set; }
	 public string ParentObjectId { get; set; }
	 public string ContatinerName { get; set; }
	 	 
	 public IEnumerable<CryptoDeviceType> CryptoDeviceTypes { get; set; }

	 public Exception Exception { get; set; }

	 public int ContextId { get; set; }
	 public AdminClientContextScope Context { get; set; }
  }
}
