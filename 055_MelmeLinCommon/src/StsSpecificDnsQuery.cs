/*
 * Resolves the STS and client manager endpoint URLs. It tries a DNS SRV lookup, then the
 * configured address, then a hard-coded localhost default. Settings come from the subclass's
 * GetConfigParam and are loaded lazily into a locked dictionary on first read; Reset empties it so
 * the next read reloads every value. With DNS search on, the domain is the DnsName setting or else
 * the machine domain captured in the constructor. GetUrl sets NeedReconfiguration whenever it has
 * to fall back, and SRV-derived URLs are memoized per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using log4net;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Common
{
    using MelmeLin.Common.WCF;

    /// <summary>
    /// Subclasses supply raw settings through GetConfigParam and react to missing ones in
    /// OnMandatoryParams; everything else, caching, parsing and URL choice, happens here.
    /// </summary>
    public abstract class StsSpecificDnsQuery
    {
        #region consts
        /// <summary>
        /// This is the last-resort STS address, used only when neither DNS nor the StsAddress
        /// setting yields a non-blank URL.
        /// </summary>
        private readonly string _defaultStsUrl = string.Format("http://{0}:{1}/EAPEngine/Default/STS", "localhost",
                                                 9011);

        /// <summary>
        /// This is the shared last-resort base for all three client manager getters; each appends
        /// its own suffix after resolution.
        /// </summary>
        private readonly string _defaultClientMangerUrl = string.Format("http://{0}:{1}/EAPEngine/Default/ClientManager", "localhost",
                                                   9009);
        /// <summary>
        /// When a subclass returns the default for SecurityProtocol, this value's ToString() is
        /// what gets cached, and it is also what the property falls back to when parsing fails.
        /// </summary>
        private SecurityProtocolType DefaultSecurityProtocol = SecurityProtocolType.All;
        #endregion

        #region variables
        private ILog _logger;

        /// <summary>
        /// This is set once in the constructor and never refreshed. It serves as the DNS name when
        /// the DnsName setting is blank, and it decides whether DnsName counts as mandatory.
        /// </summary>
        private string _currentDomainName;
        #endregion

        /// <summary>
        /// The logger may be null, because Log checks for it before writing.
        /// </summary>
        protected StsSpecificDnsQuery(ILog logger)
        {
            _logger = logger;
            // This runs after _logger is assigned because it logs. It queries the machine's
            // network properties during construction.
            RetrieveCurrentDomainName();
        }
        #region Cached Config Param
        /// <summary>
        /// The keys are exactly the eight names added in LoadConfigData.
        /// </summary>
        private readonly Dictionary<string, string> _cache = new Dictionary<string,string>();
        private readonly object _cacheLocker = new object();
        /// <summary>
        /// The value returned is whatever LoadConfigData stored, so the defaults that take effect
        /// are those LoadConfigData passes to GetConfigParam. A name outside the eight loaded keys
        /// makes the indexer throw KeyNotFoundException, which the Is… getters catch.
        /// </summary>
        protected string GetCachedConfigParam(string name, string defaultValue)
        {            
            lock (_cacheLocker)
            {
                // Loading inside the lock means concurrent first readers trigger a single load. It
                // also means the subclass's GetConfigParam and OnMandatoryParams run while the
                // lock is held.
                if (!_isCachedConfig) LoadConfigData();
                return _cache[name];
            }
        }

        /// <summary>
        /// The returned string is cached verbatim and parsed later by the typed getters.
        /// </summary>
        protected abstract string GetConfigParam(string name, string defaultValue);

        /// <summary>
        /// If config parameters was invalid(null or empty),
        /// then if we can detect another sts and crl urls we should log this problem,
        /// restore hardcoded url for this param and log about this case
        /// </summary>
        protected abstract void OnMandatoryParams(List<string> names);

        /// <summary>
        /// Reset config param cache
        /// </summary>
        [Trace]
        public void Reset()
        {
            // Taking the same lock keeps a reset from interleaving with a load in progress. The
            // SRV results memoized in _dnsStsUrl and _dnsClientManagerUrl are not cleared here.
            lock (_cacheLocker)
            {
                Log("Reset config param cache");
                _cache.Clear();
                _isCachedConfig = false;
            }
        }

        private const bool DefaultUseDnsSearch = true;
        private const bool DefaultDisableCrlValidation = false;
        private const bool DefaultEstablishSecurityContext = false;
        private const bool DefaultUseLegacyEndpoint = false;
        /// <summary>
        /// method to comfortable retrieving config data into the cache
        /// </summary>
        [Trace]
        protected void LoadConfigData()
        {
            Log("Load config param to cache");
            // The cache is cleared first because Dictionary.Add throws on a key that is already
            // present.
            _cache.Clear();
            _cache.Add("StsAddress", GetConfigParam("StsAddress", string.Empty));
            _cache.Add("ServerAddress", GetConfigParam("ServerAddress", string.Empty));
            _cache.Add("DnsName", GetConfigParam("DnsName", string.Empty));
            _cache.Add("UseDNSSearch", GetConfigParam("UseDNSSearch", DefaultUseDnsSearch.ToString()));
            _cache.Add("DisableCrlValidation", GetConfigParam("DisableCrlValidation", DefaultDisableCrlValidation.ToString()));
            _cache.Add("EstablishSecurityContext", GetConfigParam("EstablishSecurityContext", DefaultEstablishSecurityContext.ToString()));
            _cache.Add("UseLegacyEndpoint", GetConfigParam("UseLegacyEndpoint", DefaultUseLegacyEndpoint.ToString()));
            _cache.Add("SecurityProtocol", GetConfigParam("SecurityProtocol", DefaultSecurityProtocol.ToString()));
            // AnalizeConfigData reads _cache directly rather than through GetCachedConfigParam.
            // Going through it while _isCachedConfig is still false would start another load on
            // the same thread, since the lock is reentrant.
            AnalizeConfigData();
            // The flag is set last, so if any step above throws it stays false and the next read
            // retries the whole load.
            _isCachedConfig = true;
        }

        /// <summary>
        /// This collects the settings the current mode cannot work without. For example, with
        /// UseDNSSearch "false", StsAddress "" and ServerAddress set, the list is ["StsAddress"],
        /// which is logged and handed to OnMandatoryParams. Boolean.Parse throws on a non-boolean
        /// UseDNSSearch, which aborts the load.
        /// </summary>
        protected virtual void AnalizeConfigData()
        {
            var mandatoryParams = new List<string>();
            bool useDnsSearch = Boolean.Parse(_cache["UseDNSSearch"]);

            // if user config param
            // - UseDNSSearch = false
            // - StsAddress or EapAddress is invalid(empty or null)
            // then restore hardcoded url                
            string dnsName = _cache["DnsName"];
            string stsAddress = _cache["StsAddress"];
            string serverAddress = _cache["ServerAddress"];
            if (useDnsSearch)
            {
                // The machine-domain check compares against null only, so an empty machine domain
                // does not add DnsName here.
                if (String.IsNullOrWhiteSpace(dnsName) && _currentDomainName == null)
                    mandatoryParams.Add("DnsName");
            }
            else
            {
                if (String.IsNullOrWhiteSpace(stsAddress))
                    mandatoryParams.Add("StsAddress");
                if (String.IsNullOrWhiteSpace(serverAddress))
                    mandatoryParams.Add("ServerAddress");
            }
            // The hook is called only when at least one name is missing.
            if (mandatoryParams.Count != 0)
            {
                Log(@"Detect must have config params: {0}", String.Join(", ", mandatoryParams));
                OnMandatoryParams(mandatoryParams);
            }
        }

        /// <summary>
        /// flag set when the fallback or default url had to be used
        /// </summary>
        public bool NeedReconfiguration { get; protected set; }

        /// <summary>
        /// This returns the cached StsAddress as is, possibly empty; GetUrl replaces a blank result
        /// with the default.
        /// </summary>
        public string GetFallbackStsUrl()
        {
            var stsAddress = GetCachedConfigParam("StsAddress", String.Empty);
            return stsAddress;
        }
        public string GetFallbackClientManagerUrl()
        {
            var serverAddress = GetCachedConfigParam("ServerAddress", String.Empty);
            return serverAddress;
        }
        protected string GetDnsName()
        {
            return GetCachedConfigParam("DnsName", String.Empty);
        }
        [Trace]
        public bool IsUseDnsSearch()
        {
            // TryParse writes false when the text is not a boolean, so "yes" yields false rather
            // than DefaultUseDnsSearch. The catch covers exceptions thrown while loading the
            // cache.
            try
            {
                var useDnsSearch = default(Boolean);
                var successParse = Boolean.TryParse(GetCachedConfigParam("UseDNSSearch", DefaultUseDnsSearch.ToString()), out useDnsSearch);            
                return useDnsSearch;
            }
            catch (Exception)
            {
                return DefaultUseDnsSearch;
            }
        }

        [Trace]
        public bool IsDisableCrlValidation()
        {
            try
            {
                // The local named useDnsSearch actually holds the DisableCrlValidation value. As
                // above, unparsable text yields false.
                var useDnsSearch = default(Boolean);
                var successParse = Boolean.TryParse(GetCachedConfigParam("DisableCrlValidation", DefaultDisableCrlValidation.ToString()), out useDnsSearch);
                return useDnsSearch;
            }
            catch (Exception)
            {
                return DefaultDisableCrlValidation;
            }
        }

        [Trace]
        public bool IsEstablishSecurityContext()
        {
            try
            {
                // An unparsable value leaves result false, which equals
                // DefaultEstablishSecurityContext.
                bool result;
                var successParse = Boolean.TryParse(GetCachedConfigParam("EstablishSecurityContext", DefaultEstablishSecurityContext.ToString()), out result);
                return result;
            }
            catch (Exception)
            {
                return DefaultEstablishSecurityContext;
            }
        }

        [Trace]
        public bool IsUseLegacyEndpoint()
        {
            try
            {
                // An unparsable value leaves result false, which equals DefaultUseLegacyEndpoint.
                bool result;
                var successParse = Boolean.TryParse(GetCachedConfigParam("UseLegacyEndpoint", DefaultUseLegacyEndpoint.ToString()), out result);
                return result;
            }
            catch (Exception)
            {
                return DefaultUseLegacyEndpoint;
            }
        }

        public SecurityProtocolType SecurityProtocol
        {
            get
            {
                var securityProtocol = DefaultSecurityProtocol;
                try
                {
                    var strSecurityProtocol = GetCachedConfigParam("SecurityProtocol", DefaultSecurityProtocol.ToString());
                    Log("SecurityProtocol registry key value: {0}", strSecurityProtocol);

                    // The parse ignores case and also accepts numeric text and comma-separated
                    // flag names.
                    if (String.IsNullOrEmpty(strSecurityProtocol)
                        || !Enum.TryParse(strSecurityProtocol, true, out securityProtocol))
                    {
                        Log("Security protocols parameter is invalid.");
                        securityProtocol = DefaultSecurityProtocol;
                    }
                }
                catch (Exception)
                {
                    return DefaultSecurityProtocol;
                }
                return securityProtocol;
            }
        }

        /// <summary>
        /// The flag is read and written only under _cacheLocker.
        /// </summary>
        private bool _isCachedConfig = false;
        #endregion

        #region methods

        [Trace]
        public string GetStsUrl()
        {
            var dnsSearch = IsUseDnsSearch();
            var fallbackAddress = GetFallbackStsUrl();

            // The STS URL takes no suffix, so the resolved address is returned as is.
            var url = GetUrl(GetStsUrlFromDnsRecords, dnsSearch, fallbackAddress,
                             String.Empty, _defaultStsUrl);
            return url;
        }

        [Trace]
        public string GetBaseClientManagerUrl()
        {
            var dnsSearch = IsUseDnsSearch();
            var fallbackAddress = GetFallbackClientManagerUrl();

            var url = GetUrl(GetClientManagerUrlFromDnsRecords, dnsSearch, fallbackAddress,
                             String.Empty, _defaultClientMangerUrl);
            return url;
        }
        [Trace]
        public string GetClientManagerFederationUrl()
        {
            var dnsSearch = IsUseDnsSearch();
            var fallbackAddress = GetFallbackClientManagerUrl();

            // The federation suffix is appended only after the base address has been chosen and
            // validated.
            var url = GetUrl(GetClientManagerUrlFromDnsRecords, dnsSearch, fallbackAddress,
                             RemoteClientBase.FederationSuffix, _defaultClientMangerUrl);
            return url;
        }

        [Trace]
        public string GetClientManagerConnectivityUrl()
        {
            var dnsSearch = IsUseDnsSearch();
            var fallbackAddress = GetFallbackClientManagerUrl();

            var url = GetUrl(GetClientManagerUrlFromDnsRecords, dnsSearch, fallbackAddress,
                             RemoteClientBase.ConnectivitySuffix, _defaultClientMangerUrl);
            return url;
        }

        
        /// <summary>
        /// The order is DNS (when enabled), then the configured address, then defaultAddress; the
        /// result is validated as an absolute URI and the suffix appended. For example, with DNS
        /// on, DnsName blank, machine domain "corp.local", a null SRV result and ServerAddress "",
        /// NeedReconfiguration becomes true and the localhost client manager URL plus suffix is
        /// returned.
        /// </summary>
        private string GetUrl(Func<string, ILog, string> action, bool useDnsSearch, string fallbackAddress,
                                     string suffix, string defaultAddress)
        {
            string url = null;
            if (useDnsSearch)
            {
                Log("DNS search mode enabled");

                // get DNS domain name from registry ("Specific Server" DNS Name) or property
                var dnsName = RetrieveDnsDomainName();
                if (String.IsNullOrWhiteSpace(dnsName))
                {
                    Log("Switch fallback because dnsName=null");
                    NeedReconfiguration = true;
                    url = fallbackAddress;
                }
                else
                {
                    url = action(dnsName, _logger);
                    // Only null falls back here. A blank non-null result is caught by the
                    // whitespace check below.
                    if (url == null)
                    {
                        NeedReconfiguration = true;
                        url = fallbackAddress;
                    }
                }
            }
            else
            {
                Log("DNS search mode disabled. Use registry settings.");
                url = fallbackAddress;
            }
            
            // This also catches a blank configured address reached from either branch above.
            if (String.IsNullOrWhiteSpace(url))
            {
                NeedReconfiguration = true;
                url = defaultAddress;
                Log("Switch default hardcoded url = '{0}'", url);
            }
            Uri uriResult;
            // Only the unsuffixed URL is validated. A malformed URL returns an empty string, not
            // null, and does not set NeedReconfiguration.
            var success = Uri.TryCreate(url, UriKind.Absolute, out uriResult);
            if (success) return url + suffix;
            
            Log("Uri in incorrect format '{0}'", url);
            return String.Empty;
        }

        /// <summary>
        /// The DnsName setting takes precedence over the machine domain. Any exception, such as a
        /// failing cache load, is logged and turned into null, which GetUrl treats as no DNS name.
        /// </summary>
        private string RetrieveDnsDomainName()
        {
            try
            {
                var dnsName = GetDnsName();
                Log("Get DNS name '{0}' from registry", dnsName);
                if (!String.IsNullOrWhiteSpace(dnsName))
                    return dnsName;

                Log("Try DNS name as Domain.GetCurrentDomain().Name = {0}", _currentDomainName);
                return _currentDomainName;
            }
            catch (Exception ex)
            {
                _logger.Debug(@"RetrieveDnsDomainName", ex);
                return null;
            }
        }
        private void RetrieveCurrentDomainName()
        {
            _currentDomainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            Log("RetrieveCurrentDomainName: Name={0}", _currentDomainName);
        }
        /// <summary>
        /// With no arguments this calls Debug, so braces in a plain message are not parsed as
        /// format items.
        /// </summary>
        protected void Log(string format, params object[] args)
        {
            if (_logger == null) return;

            var empty = args == null || args.Length == 0;

            if (empty) _logger.Debug(format);
            else _logger.DebugFormat(format, args);
        }


        #region cached private fields
        /// <summary>
        /// These memoize SRV-derived URLs for the instance's lifetime. Only non-blank results
        /// short-circuit, so a null lookup is retried on the next call.
        /// </summary>
        private string _dnsClientManagerUrl;
        private string _dnsStsUrl;
        #endregion
        [Trace]
        private string GetClientManagerUrlFromDnsRecords(string domain, ILog logger = null)
        {
            if (!String.IsNullOrWhiteSpace(_dnsClientManagerUrl))
                return _dnsClientManagerUrl;

            // The result is cached as returned; null leaves the field empty, so the next call
            // queries again.
            _dnsClientManagerUrl = EapSpecificDnsQuery.GetClientManagerUrlFromDnsRecords(domain, logger);
            return _dnsClientManagerUrl;
        }

        [Trace]
        private string GetStsUrlFromDnsRecords(string domain, ILog logger = null)
        {
            if (!String.IsNullOrWhiteSpace(_dnsStsUrl))
                return _dnsStsUrl;

            // This looks up the "_eap_sts" SRV record under the domain, getting back a nullable
            // value with a host Address and a Port.
            var url = DnsQuery.GetDnsSrvRecord("_eap_sts", domain, logger);

            _dnsStsUrl = url == null
                ? null
                : String.Format("http://{0}:{1}/EAPEngine/Default/STS", url.Value.Address, url.Value.Port);

            return _dnsStsUrl;
        }
        #endregion
    }
}
