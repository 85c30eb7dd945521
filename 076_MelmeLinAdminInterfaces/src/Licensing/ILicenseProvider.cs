/*
 * Contract for a license source: it lists licenses, registers one for an int result, and deletes
 * one by id.
 */
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Licensing
{
    public interface ILicenseProvider
    {
        IEnumerable<License> GetLicenses();
        int RegisterLicense(License license);
        void DeleteLicense(int licenseId);
    }
}
