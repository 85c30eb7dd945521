/*
 * User requests send the three base parameters, then the crypto state and token authentication
 * data, the two properties StsClientTokenAuthProcessor sets on the request for its two-round token
 * exchange. Concat keeps this order.
 */
using System.Linq;
using MelmeLin.Common.ClaimsIdentity;

namespace MelmeLin.Transport.STS.Serializers.RequestSerializers
{
  internal class UserClientRequestSerializer : BaseClientRequestSerializer
  {
    public override string[] GetCustomParameters()
    {
      var parameters = base.GetCustomParameters().Concat(new[]
                                                              {
                                                                JmsClaimsUserAccountIdentity.CryptoParameter,
                                                                JmsClaimsUserAccountIdentity.TokenAuthenticationData
                                                              });
      return parameters.ToArray();
    }
  }//end UserClientRequestSerializer
}
