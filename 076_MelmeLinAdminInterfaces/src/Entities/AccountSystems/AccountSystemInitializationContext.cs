/*
 * Carries the three settings needed to initialize an account system: its metadata, a connection
 * string and a certificate store location. The constructor sets all three once, and the private
 * setters keep them fixed after that.
 */
using MelmeLin.Common.AccountSystem;
using SYRERIX.Common;
using System.Security.Cryptography.X509Certificates;

namespace MelmeLin.Admin.Interfaces.Entities.AccountSystems
{
    public class AccountSystemInitializationContext : IAccountSystemInitializationContext
    {
        public AccountSystemInitializationContext(IAccountSystemMetadata accountSystemMetadata, string connectionString, System.Security.Cryptography.X509Certificates.StoreLocation certificateStoreLocation)
        {
            // Both reference arguments go through the Helpers checks before any property is set.
            // The store location is an enum value and is not checked.
            Helpers.CheckNull(accountSystemMetadata, "AccountSystemMetadata");
            Helpers.CheckNullOrEmpty(connectionString, "ConnectionString");

            AccountSystem = accountSystemMetadata;
            ConnectionString = connectionString;
            CertificateStoreLocation = certificateStoreLocation;
        }

        public IAccountSystemMetadata AccountSystem
        {
            get;
            private set;
        }

        public string ConnectionString
        {
            get;
            private set;
        }

        public StoreLocation CertificateStoreLocation
        {
            get;
            private set;
        }
    }
}
