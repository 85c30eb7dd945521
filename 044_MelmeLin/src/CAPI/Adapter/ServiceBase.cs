/*
 * Common base for adapter services that reach smart-card and local-store tokens through the
 * Aladdin CAPI environment, which it captures when constructed and uses to find applet providers,
 * applet priorities and token services. Helpers here enumerate readers with an inserted card plus
 * the user and system registry stores, resolve the applets on a token and pick one by id or by
 * provider priority, map library auth and FAR enums to local ones, and convert Windows SIDs
 * between binary and string form. Subclasses supply authentication through GetAuthData and
 * IsAuthRequired.
 */
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using Helpers = MelmeLin.Common.Helpers;
using MelmeLin.Common.Tokens;
using MelmeLin.CAPI.Adapter.Bio;
using MelmeLin.CAPI.Adapter.LocalStore;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.PCSC;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using ILog = log4net.ILog;
using ITokenModel = Aladdin.CAPI.ITokenModel;

namespace MelmeLin.CAPI.Adapter
{
	public abstract class ServiceBase
    {
        private static readonly ILog logger = LogManager.GetLogger("CryptoCore");
        private TALEnvironment m_Config;

        protected abstract IAuthResult GetAuthData(string readerName,
            ITokenSession session,
            string appletId,
            IAuthenticator authenticator);
        
        protected abstract bool IsAuthRequired { get; }
        
        /// <summary>
        /// Each read returns a new TemplateBuilder, so callers do not share one instance.
        /// </summary>
        public ITemplateBuilder TemplateBuilder
        {
            get
            {
                return new TemplateBuilder();
            }
        }

        /// <summary>
        /// Unmapped values throw InvalidCastException rather than defaulting to Unknown.
        /// </summary>
        internal static AuthFactorType GetAuthFactorType(enumAuthType authType)
        {
            switch (authType)
            {
                case enumAuthType.AuthTypeUnknown:
                    return AuthFactorType.Unknown;
                case enumAuthType.AuthTypePIN:
                    return AuthFactorType.Pin;
                case enumAuthType.AuthTypeBIO:
                    return AuthFactorType.Bio;
                default:
                    throw new InvalidCastException("Invalid auth type");
            }
        }

        /// <summary>
        /// Maps the five FAR levels by name; any other value throws InvalidCastException.
        /// </summary>
        internal static FarLevel GetFarLevel(enumFarLevel farLevel)
        {
            switch (farLevel)
            {
                case enumFarLevel.Far1000000:
                    return FarLevel.Far1000000;
                case enumFarLevel.Far100000:
                    return FarLevel.Far100000;
                case enumFarLevel.Far10000:
                    return FarLevel.Far10000;
                case enumFarLevel.Far1000:
                    return FarLevel.Far1000;
                case enumFarLevel.Far100:
                    return FarLevel.Far100;
                default:
                    throw new InvalidCastException("FarLevel");
            }
        }

        public IApplet[] GetSCardApplets(ReaderSession rdrSession, ITokenModel tokenModel)
        {
            using (new DiagScope("JCC", "GetSCardApplets", logger))
            {
                //Applets from metadata
                IAppletDescription[] metadataApplets = tokenModel.InstalledApplets();

                // Keeps configured providers that support at least one applet id listed in the
                // token metadata, then gathers every applet those providers open on the reader
                // session.
                IApplet[] applets = Config.AppletProviders
                    .Where(i => i.SupportedApplets.Any(j => metadataApplets.Any(k => k.Id == j.Id)))
                    .SelectMany(i => i.GetSCardApplets(rdrSession))
                    .ToArray();

                // If no configured provider matched, falls back to the installed applet
                // descriptions that are themselves applet providers and asks them for their
                // applets.
                if (applets.Length == 0)
                {
                    applets = tokenModel.InstalledApplets()
                    .Where(i => i is IAppletProvider)
                    .SelectMany(p => (p as IAppletProvider).GetSCardApplets(rdrSession))
                    .ToArray();
                }

                return applets;                
            }
        }

        public static IApplet GetApplet(IEnumerable<IApplet> applets, string appletId)
        {
            SYRERIX.Common.Helpers.CheckNull(applets, "Applets");
            SYRERIX.Common.Helpers.CheckNullOrEmpty(appletId, "AppletId");

            // Matches the id as a string, ignoring case, and returns the first applet found; no
            // match throws CAPIAdapterException with the applet-not-found code.
            IApplet applet = applets.FirstOrDefault(a => a.Description.Id.ToString().Equals(appletId, StringComparison.InvariantCultureIgnoreCase));

            if (applet == null)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }
            
            return applet;
        }

        protected ServiceBase()
        {
            // The environment reference is read once here; Config returns this same reference for
            // the life of the service.
            m_Config = EnvironmentHelper.CurrentEnvironment;
        }

        protected TALEnvironment Config
        {
            get
            {
                return m_Config;
            }
        }

        protected IReader[] GetNonEmptyReaders()
        {
            IReader[] readers;
            using (new DiagScope("JCC", "GetNonEmptyReaders", logger))
            {
                try
                {
                    var readerList = new List<IReader>();
                    var allReaders = Aladdin.CAPI.SCard.PCSC.CardSystem.Instance.EnumerateReaders(Scope.Any);
                    for (int i = 0; i < allReaders.Length; ++i)
                    {
                        IReader reader = allReaders[i];
                        // Only readers with an inserted card are taken.
                        ICard card = reader.GetCard();
                        if (card == null)
                            continue;

                        readerList.Add(reader);
                    }

                    //add local store.
                    readerList.Add(new RegistryReader(Scope.User));
                    readerList.Add(new RegistryReader(Scope.System));

                    readers = readerList.ToArray();
                }
                catch (SCardListReadersException)
                {
                    // A reader-listing failure yields an empty array, which drops the registry
                    // readers as well, since they are added inside the same try block.
                    readers = new IReader[0];
                }
            }
            return readers;
        }

        protected string ToStringSid(byte[] sid)
        {
            SYRERIX.Common.Helpers.CheckNull(sid, "binarySid");

            // Reads the binary SID starting at offset 0 and returns its standard string form.
            SecurityIdentifier si = new SecurityIdentifier(sid, 0);

            return si.Value;
        }

        protected byte[] ToBinarySid(string sid)
        {
            SYRERIX.Common.Helpers.CheckNullOrEmpty(sid, "sid");

            // Parses the string form; an invalid SID string makes the SecurityIdentifier
            // constructor throw. The buffer is sized from BinaryLength so GetBinaryForm fills it
            // exactly.
            SecurityIdentifier si = new SecurityIdentifier(sid);
            byte[] binarySid = new byte[si.BinaryLength];
            si.GetBinaryForm(binarySid, 0);

            return binarySid;
        }

        protected string FindPriorityApplet(string[] appletIds, string providerName)
        {
            string appletId = null;
            // Lower numbers mean higher priority: starting from Int32.MaxValue, an applet replaces
            // the current choice only when its priority is strictly smaller, so ties keep the
            // earlier id. Example: ids A with priority 5 and B with priority 2 for the provider
            // return B; if no id offers the provider, the result is null.
            int priority = Int32.MaxValue;
            foreach (var id in appletIds)
            {
                if (GetAvailableProviders(id).Any(p => p.Name.Equals(providerName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // The id must be a GUID string here, otherwise new Guid throws
                    // FormatException.
                    int appletPriority = Config.GetAppletPriority(new Guid(id), providerName);
                    if (appletPriority < priority)
                    {
                        appletId = id;
                        priority = appletPriority;
                    }
                }
            }

            return appletId;
        }

        protected MelmeLin.Common.Tokens.IProvider[] GetAvailableProviders(string appletId)
        {
            SYRERIX.Common.Helpers.CheckNullOrEmpty(appletId, "AppletId");

            try
            {
                // Config.TokenServices is cast to IAppletProvider; a failed cast or any other
                // error is logged and rethrown as CAPIAdapterException carrying the applet id.
                // Each matching provider is exposed with its name as both Id and Name.
                return ((IAppletProvider)Config.TokenServices).SupportedApplets
                    .Where(d => d.Id.ToString().Equals(appletId, StringComparison.InvariantCultureIgnoreCase))
                    .SelectMany(d => d.AvailableProviders)
                    .Select(p => new Model.Provider { Id = p.Name, Name = p.Name })
                    .ToArray();
            }
            catch (Exception ex)
            {
                logger.Error("Error at GetAvailableProviders", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GET_AVAILABLE_PROVIDERS_ERROR, appletId);
            }
        }
    }
}
