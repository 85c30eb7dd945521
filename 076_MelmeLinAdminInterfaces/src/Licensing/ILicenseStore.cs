/*
 * Contract for a store that exposes a collection of license providers and lists licenses, returns
 * text info for a license id, selects a license for a product id and version, and registers or
 * deletes licenses.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Licensing
{
    public interface ILicenseStore
    {
        ICollection<ILicenseProvider> LicenseProviders { get; }
        ICollection<License> GetLicenses();
        string GetLicenseInfo(int licenseId);
        License UseLicense(string productId, Version productVersion, bool allowExceptions);

        bool UseEnterpriseLicense{ get;}
        ICollection<ILicenseProvider>  Refresh();

        int RegisterLicense(License license);
        void DeleteLicense(int licenseId);
    }
}
