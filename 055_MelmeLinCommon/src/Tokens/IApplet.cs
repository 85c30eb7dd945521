/*
 * Describes an applet kind (IAppletType: init parameters, capabilities, providers) and an applet
 * instance on a token (ITokenApplet: label, memory, lock states, retry counters, biometric
 * settings).
 */
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;

namespace MelmeLin.Common.Tokens
{
  public interface IAppletType
  {
    string Id { get; }
    string Name { get; }
    string DisplayName { get; }

    string[] EnvironmentIssues { get; }

    IAppletInitParam[] InitParams { get; }

    /// <summary>
    /// Capability is a [Flags] enum, so test single bits with a bitwise AND or HasFlag.
    /// </summary>
    Capability Capabilities { get; }

    IProvider[] AvailableProviders { get; }
  }

  public interface ITokenApplet
  {
    string AppletId { get; }
    string Name { get; }
    string DisplayName { get; }

    bool IsInitialized { get; }

    string Label { get; }
    string SerialNumber { get; }
    string Version { get; }

    uint MemoryTotal { get; }
    uint MemoryFree { get; }

    Capability Capabilities { get; }

    /// <summary>
    /// Lock states and the counters below are nullable, so an applet may report no value for them.
    /// </summary>
    bool? UserIsLocked { get; }
    bool? UserBioIsLocked { get; }
    bool? AdminIsLocked { get; }

    uint? UserTrysCurrent { get; }
    uint? UserTrysMax { get; }
    uint? UserBioTrysCurrent { get; }
    uint? UserBioTrysMax { get; }
    uint? AdminTrysCurrent { get; }
    uint? AdminTrysMax { get; }
    int? MaxFingers { get; }
    int? ImageQuality { get; }
    FarLevel? FarLevel { get; }
    int? EnrolledFingers { get; }
    bool? IsEnforcedPinChange { get; }

    AuthFactorType AuthFactorType { get; }
  }
}
