/*
 * Builds the client manager and integration manager URLs from SRV records in the Active Directory
 * domain. It tries the secure record name first and builds an https URL from it. If that fails, it
 * falls back to the plain record name and builds an http URL. It returns null when neither record
 * resolves.
 */
using System.Linq;
using System.DirectoryServices.ActiveDirectory;
using log4net;

namespace MelmeLin.Common
{
    public class EapSpecificDnsQuery: DnsQuery
    {
        #region Obtaining SRV records
        public static string GetClientManagerUrlFromDnsRecords(ILog Logger = null)
        {
            // Domain.GetCurrentDomain is called outside any catch, so an error finding the
            // machine's current domain reaches the caller instead of producing null.
            return GetClientManagerUrlFromDnsRecords(Domain.GetCurrentDomain().Name, Logger);
        }
        public static string GetClientManagerUrlFromDnsRecords(string domain, ILog Logger = null)
        {            
            return ObtainServerUrlFromDnsRecords(
                "_eap_client_secure",
                "_eap_client",
                "EAPEngine/Default/ClientManager",
                domain,
                Logger);
        }

        public static string GetIntegrationManagerUrlFromDnsRecords(ILog Logger = null)
        {
            return ObtainServerUrlFromDnsRecords(
                "_eap_server_secure",
                "_eap_server",
                "EAPEngine/Default/IntegrationManager",
                Domain.GetCurrentDomain().Name,
                Logger);
        }

        static string ObtainServerUrlFromDnsRecords(string secureRecordName, string regularyRecordName, string postfix, string domain, ILog logger)
        {
            ServiceAddressPort? _srvAddressPort = null;

            // 1st attempt - secure record
            _srvAddressPort = GetDnsSrvRecord(secureRecordName, domain, logger);
            // ok found it
            if (_srvAddressPort.HasValue)
            {
                // The secure record was found, so the regular record is never queried.
                return BuildUrlByAddressAndPort(_srvAddressPort.Value.Address, _srvAddressPort.Value.Port, true, postfix);
            }
            else 
            { // 2nd attempt - regulary record
                _srvAddressPort = GetDnsSrvRecord(regularyRecordName, domain, logger);
                if (_srvAddressPort.HasValue)
                {
                    return BuildUrlByAddressAndPort(
                        _srvAddressPort.Value.Address,
                        _srvAddressPort.Value.Port,
                        false,
                        postfix);
                }

            }

            // Both lookups failed; GetDnsSrvRecord has already logged each failure.
            return null;            
        }

        // puts together an URL from address and port
        static string BuildUrlByAddressAndPort(string address, ushort port, bool secure, string postfix)
        {
            string protocol = secure ? "https" : "http";

            return string.Format("{0}://{1}:{2}/{3}", protocol, address, port, postfix);
        }

        #endregion Obtaining SRV records
    }
}
