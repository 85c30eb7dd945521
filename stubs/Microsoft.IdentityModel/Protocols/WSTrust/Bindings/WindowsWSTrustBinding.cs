// Stand-in for WIF 3.5 WindowsWSTrustBinding: the STS binding with message security and
// Windows (SPNEGO) client credentials, built here from WS2007HttpBinding.
using System.ServiceModel;

namespace Microsoft.IdentityModel.Protocols.WSTrust.Bindings
{
    public class WindowsWSTrustBinding : WS2007HttpBinding
    {
        public WindowsWSTrustBinding()
            : base(SecurityMode.Message)
        {
            Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            Security.Message.EstablishSecurityContext = false;
        }
    }
}
