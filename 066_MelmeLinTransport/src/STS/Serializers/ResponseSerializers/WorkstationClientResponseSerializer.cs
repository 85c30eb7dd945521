/*
 * Workstation responses carry only the JmsAuthInfo names, without the token exchange fields.
 */
using MelmeLin.Common.ClaimsIdentity;

namespace MelmeLin.Transport.STS.Serializers.ResponseSerializers
{
  internal class WorkstationClientResponseSerializer : JmsBaseResponseSerializer
  {
    public override string[] GetCustomParameters()
    {
       return JmsAuthInfo.All;
    }
  }
}
