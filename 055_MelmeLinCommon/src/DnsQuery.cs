/*
 * Resolves DNS SRV records through the Windows dnsapi library and turns them into host-and-port
 * pairs. DnsQuery_W returns a linked chain of unmanaged records; each record is copied into a
 * managed struct with Marshal.PtrToStructure and followed through pNext, and the whole chain is
 * released with DnsRecordListFree. ListServiceAddressPorts collects every SRV entry,
 * GetSingleServiceAddressPort picks one of them at random, and GetDnsSrvRecord wraps that choice
 * with optional logging and turns any failure into null.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace MelmeLin.Common
{
    public class DnsQuery
    {
        /// <summary>
        /// Bit flags for the query call. Both queries here pass DNS_QUERY_BYPASS_CACHE, so each
        /// lookup goes to the DNS server instead of being answered from the local resolver cache.
        /// </summary>
        private enum QueryOptions
        {
            DNS_QUERY_ACCEPT_TRUNCATED_RESPONSE = 1,
            DNS_QUERY_BYPASS_CACHE = 8,
            DNS_QUERY_DONT_RESET_TTL_VALUES = 0x100000,
            DNS_QUERY_NO_HOSTS_FILE = 0x40,
            DNS_QUERY_NO_LOCAL_NAME = 0x20,
            DNS_QUERY_NO_NETBT = 0x80,
            DNS_QUERY_NO_RECURSION = 4,
            DNS_QUERY_NO_WIRE_QUERY = 0x10,
            DNS_QUERY_RESERVED = -16777216,
            DNS_QUERY_RETURN_MESSAGE = 0x200,
            DNS_QUERY_STANDARD = 0,
            DNS_QUERY_TREAT_AS_FQDN = 0x1000,
            DNS_QUERY_USE_TCP_ONLY = 2,
            DNS_QUERY_WIRE_ONLY = 0x100
        }

        private enum QueryTypes
        {
            DNS_TYPE_A = 1,
            DNS_TYPE_NS = 2,
            DNS_TYPE_CNAME = 5,
            DNS_TYPE_SOA = 6,
            DNS_TYPE_PTR = 12,
            DNS_TYPE_HINFO = 13,
            DNS_TYPE_MX = 15,
            DNS_TYPE_TXT = 16,
            DNS_TYPE_AAAA = 28,
            DNS_TYPE_SRV = 33
        }

        /// <summary>
        /// Native MX record layout: the common record header, then the exchange name pointer and
        /// the preference value.
        /// </summary>
        private struct MXRecord
        {
            public IntPtr pNext;
            public string pName;
            public short wType;
            public short wDataLength;
            public int flags;
            public int dwTtl;
            public int dwReserved;
            public IntPtr pNameExchange;
            public short wPreference;
            public short Pad;
        }

        /// <summary>
        /// Native SRV record layout: the common record header, then the target name pointer,
        /// priority, weight and port. Marshal.PtrToStructure copies fields by position, so
        /// reordering or resizing any field would misread the record and could corrupt the pNext
        /// link used to walk the chain.
        /// </summary>
        private struct SRVRecord
        {
            public IntPtr pNext;
            public string pName;
            public short wType;
            public short wDataLength;
            public int flags;
            public int dwTtl;
            public int dwReserved;
            public IntPtr pNameExchange;
            public short wPriority;
            public short wWeight;
            public ushort wPort;
            public short Pad;
        }
        /// <summary>
        /// One SRV result: Address holds the target host name exactly as DNS returned it, and Port
        /// holds the service port.
        /// </summary>
        public struct ServiceAddressPort
        {
            public string Address;
            public ushort Port;

            public ServiceAddressPort(string address, ushort port)
            {
                Address = address;
                Port = port;
            }
        }
        /// <summary>
        /// A return value of 0 means success; any other value is a Win32 error code. On success,
        /// ppQueryResults points to the first record of an unmanaged chain that the caller must
        /// free.
        /// </summary>
        [DllImport("dnsapi", EntryPoint = "DnsQuery_W", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
        private static extern int DnsQuery_W([MarshalAs(UnmanagedType.VBByRefStr)] ref string pszName, QueryTypes wType, QueryOptions options, int aipServers, ref IntPtr ppQueryResults, int pReserved);

        [DllImport("dnsapi", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern void DnsRecordListFree(IntPtr pRecordList, int FreeType);

        /// <summary>
        /// Returns raw copies of every SRV-typed record in the answer chain. Unlike
        /// ListServiceAddressPorts, it leaves the Win32Exception unwrapped and does not resolve the
        /// target names.
        /// </summary>
        private static List<SRVRecord> GetSRVRecords(string srvAddress)
        {
            IntPtr ptr = IntPtr.Zero;
            int num = DnsQuery_W(ref srvAddress, QueryTypes.DNS_TYPE_SRV, QueryOptions.DNS_QUERY_BYPASS_CACHE, 0, ref ptr, 0);
            if (num != 0)
            {
                throw new System.ComponentModel.Win32Exception(num);
            }
            IntPtr ptrToFree = ptr;
            SRVRecord recSrv;
            List<SRVRecord> srvs = new List<SRVRecord>();
            // The chain ends at a null pNext. A single answer may mix record types, so the wType
            // check below keeps only the SRV entries.
            while (!ptr.Equals(IntPtr.Zero))
            {
                recSrv = (SRVRecord)Marshal.PtrToStructure(ptr, typeof(SRVRecord));
                if (recSrv.wType == (int)QueryTypes.DNS_TYPE_SRV)
                {
                    srvs.Add(recSrv);

                }
                ptr = recSrv.pNext;
            }
            DnsRecordListFree(ptrToFree, 0);

            return srvs;
        }

        /// <summary>
        /// Gets single Service address and port for service srvName in domain domain
        /// </summary>
        public static ServiceAddressPort GetSingleServiceAddressPort(string srvName, string domain, [Optional]string proto)
        {
            // ListServiceAddressPorts throws when nothing is found, so count is at least 1 here
            // and Next(count) returns an index from 0 to count-1. For example, with 3 records pos
            // is 0, 1 or 2. The choice is uniform and ignores the records' priority and weight.
            List<ServiceAddressPort> srvs = ListServiceAddressPorts(srvName, domain, proto);
            int count = srvs.Count;
            Random rnd = new Random();
            int pos = rnd.Next(count);

            return srvs[pos];
        }

        /// <summary>
        /// Gets a list of DNS addresses and ports for service srvName in domain domain
        /// </summary>
        public static List<ServiceAddressPort> ListServiceAddressPorts(string srvName, string domain, [Optional]string proto)
        {
            // Builds a fully qualified SRV name. For example, srvName "_eap_client", proto "_tcp"
            // and domain "ad.example" give "_eap_client._tcp.ad.example.". The trailing dot marks
            // the name as absolute, and an omitted proto leaves an empty label between two dots.
            string address = srvName + "." + proto + "." + domain + ".";
            
            var addrPorts = new List<ServiceAddressPort>();

            try
            {
                IntPtr ptr = IntPtr.Zero;
                int num = DnsQuery_W(ref address, QueryTypes.DNS_TYPE_SRV, QueryOptions.DNS_QUERY_BYPASS_CACHE, 0, ref ptr, 0);
                if (num != 0)
                {
                    throw new System.ComponentModel.Win32Exception(num);
                }
                IntPtr ptrToFree = ptr;
                SRVRecord recSrv;
                while (!ptr.Equals(IntPtr.Zero))
                {
                    recSrv = (SRVRecord)Marshal.PtrToStructure(ptr, typeof(SRVRecord));
                    if (recSrv.wType == (int)QueryTypes.DNS_TYPE_SRV)
                    {
                        // The target name is copied into a managed string here, before
                        // DnsRecordListFree releases the unmanaged memory it points to.
                        string address1 = Marshal.PtrToStringAuto(recSrv.pNameExchange);
                        ushort port = recSrv.wPort;
                        addrPorts.Add(new ServiceAddressPort(address1, port));
                    }
                    ptr = recSrv.pNext;
                }
                DnsRecordListFree(ptrToFree, 0);
            }
            catch (Exception ex)
            {
                // Any failure, including a nonzero status from the query, is rethrown as
                // EAPLocaleException with the DNS-query-failed code and the original error as the
                // inner exception.
                throw new EAPLocaleException(EAPLocaleException.E_EAP_DNS_QUERY_FAILED, ex);
            }

            // A successful query with no SRV entries raises the same error code, but without an
            // inner exception, so callers always get at least one entry.
            if (!addrPorts.Any())
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_DNS_QUERY_FAILED);
            }

            return addrPorts;
        }

        /// <summary>
        /// Always looks up the "_tcp" protocol label. Every exception is caught and logged at Info
        /// level, so callers only see null when no record could be obtained, and logging is skipped
        /// when Logger is null.
        /// </summary>
        public static ServiceAddressPort? GetDnsSrvRecord(string recordName, string domain, ILog Logger = null)
        {            
            try
            {
                if (Logger != null)
                {
                    Logger.InfoFormat("Lets try fetch record by name '{0}'", recordName);                    
                }

                var cmUri = GetSingleServiceAddressPort(recordName, domain, "_tcp");

                if (Logger != null)
                    Logger.InfoFormat("We have got record by name '{0}'. Address: '{1}', Port: {2}", recordName, cmUri.Address, cmUri.Port);

                return cmUri;
            }
            catch (Exception ex)
            {
                if (Logger != null)
                    Logger.InfoFormat("Unable to obtain SRV record '{0}' from DNS: {1}", recordName, ex);
            }

            return null;
        }
        
    }
}
