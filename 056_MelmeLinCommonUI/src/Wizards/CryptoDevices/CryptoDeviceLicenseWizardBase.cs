/*
 * Base wizard for crypto-device license pages; its only addition is typed access to the shared
 * CryptoDeviceWizardContext kept in the wizard's Context.
 */
using System.ComponentModel;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces;
using SYRERIX.WizardFramework;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Admin.Interfaces.Context;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
  public class CryptoDeviceLicenseWizardBase : Wizard
  {
	 public CryptoDeviceLicenseWizardBase()
		: base()
	 {
	 }

	 public CryptoDeviceWizardContext CryptoDeviceWizardContext
	 {
		get
		{
		  // Direct cast: an entry of any other type throws InvalidCastException.
		  return (CryptoDeviceWizardContext)Context["CryptoDeviceWizardContext"];
		}
	 }

	 private void InitializeComponent()
	 {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CryptoDeviceLicenseWizardBase));
		this.SuspendLayout();
		// CryptoDeviceLicenseWizardBase
		resources.ApplyResources(this, "$this");
		this.Name = "CryptoDeviceLicenseWizardBase";
		this.ResumeLayout(false);
	 }
  }

}
