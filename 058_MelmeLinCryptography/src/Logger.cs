/*
 * Shares one log4net logger, named "Cryptography", across this namespace.
 */
namespace MelmeLin.Cryptography
{
  using log4net;

  internal struct Logger
  {
    public static ILog Log = LogManager.GetLogger("Cryptography");
  }
}
