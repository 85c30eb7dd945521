/*
 * Wraps WCF endpoint identity checking so that the expected identity and every claim in the
 * authorization context are written to the debug log. The access and identity decisions are then
 * left entirely to the default verifier. The logger is created in the constructor under a fixed
 * name.
 */
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.ServiceModel;
using System.ServiceModel.Security;
using SYRERIX.Common.Tracing;
using log4net;

namespace MelmeLin.Transport.STS.Proxies
{
    public class CustomIdentityVerifier : IdentityVerifier
    {
        private readonly ILog Logger;

        [Trace]
        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            Logger.DebugFormat("EndpointIdentity");
            // IdentityClaim is dereferenced directly, so a null identity throws here before the
            // default check runs.
            Logger.DebugFormat("\tClaimType: {0}", identity.IdentityClaim.ClaimType);
            Logger.DebugFormat("\tRight: {0}", identity.IdentityClaim.Right);
            Logger.DebugFormat("\tResource: {0}", identity.IdentityClaim.Resource);
            Logger.DebugFormat(string.Empty);

            // Claim sets are numbered from 1 in order, and claims restart at 1 inside each set,
            // giving log lines like "Set 2" followed by "Claim 1".
            int i = 1;
            foreach (ClaimSet claimSet in authContext.ClaimSets)
            {
                Logger.DebugFormat("Set {0}", i++);

                int j = 1;
                foreach (Claim claim in claimSet)
                {
                    Logger.DebugFormat("\tClaim {0}", j++);
                    Logger.DebugFormat("\tClaimType: {0}", claim.ClaimType);
                    Logger.DebugFormat("\tRight: {0}", claim.Right);
                    Logger.DebugFormat("\tResource: {0}", claim.Resource);
                }
            }
            // The result comes only from the default verifier, so the logging above never changes
            // whether access is granted.
            return CreateDefault().CheckAccess(identity, authContext);
        }

        [Trace]
        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            // No logging happens on this path; it delegates directly.
            return CreateDefault().TryGetIdentity(reference, out identity);
        }

        #region [Constructors]
        [Trace]
        public CustomIdentityVerifier()
        {
            // The logger name is a fixed string, not derived from the type.
            Logger = LogManager.GetLogger("CustomIdentityVerifier");
        }
        #endregion
    }
}
