/*
 * LoadConfiguration returns an IHostConfigManager, so GetConfig can be chained after it; the other
 * methods return registry root patterns.
 */
using SYRERIX.Common.Host;

namespace MelmeLin.Common.Interfaces
{
  public interface IHostConfigManager
  {
    InstallHelperConfig GetConfig();
    IHostConfigManager LoadConfiguration();

    string GetRegistryPlatformConfigRootPattern();
    string GetRegistryPlatformConfigRootPatternWithInstance();
    string GetRegistryApplicationConfigRootPattern();
    string GetRegistryApplicationConfigRootPatternWithInstance();
  }
}
