/*
 * User responses carry the crypto state and token authentication data plus every JmsAuthInfo name;
 * Union drops a name listed twice.
 */
using System.Linq;
using MelmeLin.Common.ClaimsIdentity;

namespace MelmeLin.Transport.STS.Serializers.ResponseSerializers
{
  internal class UserClientResponseSerializer : JmsBaseResponseSerializer
  {
    public override string[] GetCustomParameters()
    {
      return new[]
               {
                 JmsClaimsUserAccountIdentity.CryptoParameter,
                 JmsClaimsUserAccountIdentity.TokenAuthenticationData
               }
          .Union(JmsAuthInfo.All)
          .ToArray();
    }
  }
}
