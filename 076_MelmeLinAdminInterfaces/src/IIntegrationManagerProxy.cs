/*
 * Gives access to an integration manager instance together with the token and crypto services it
 * is paired with.
 */
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Interfaces;

namespace MelmeLin.Admin.Interfaces
{
  public interface IIntegrationManagerProxy
  {
    IIntegrationManager Instance { get; }
    ITokenService TokenService { get; }
    ICryptoService CryptoService { get; }
  }
}
