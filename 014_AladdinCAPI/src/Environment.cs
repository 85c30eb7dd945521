/*
 * Declares the contracts for reaching cryptographic services (factories, cultures and random
 * generators) and token services (applet selection, token and reader models, biometrics,
 * per-applet configuration and scenario libraries). IEnvironment joins both contracts and adds
 * provider lookup for an applet. Also defines bit flags whose values match the Win32 LoadLibraryEx
 * flags.
 */
using System;
using System.Collections.Generic;
using Aladdin.Logging;
using Aladdin.CAPI.Environment;
using System.Runtime.InteropServices;
using System.Security;

namespace Aladdin.CAPI
{
    //
    // Обертка над провайдером.
    //
    public interface ICryptoEnvironment
    {
        IFactory Factories { get;}
        ICulture Culture(String oid);
        IRand Rand(String oid, RandType type);
    }

    public interface IEnvironment : ICryptoEnvironment, ITokenEnvironment
    {
        /// <summary>
        /// Returns the providers that can serve the given applet description.
        /// </summary>
        IProvider[] GetAvailableProviders(IAppletDescription applet);
    }

    public interface ITokenEnvironment
    {
        IAppletSelector TokenServices { get; }
        ITokenModelProvider TokenModels { get; }
        ITokenModelProvider ReaderModels { get; }
        IBiometricProvider BiometricServices { get; }

        /// <summary>
        /// Ranks an applet for the given provider name, keyed by the applet's Guid.
        /// </summary>
        Int32 GetAppletPriority(Guid appletID, String strCspName);
        String[] GetSupportedProvidersForApplet(Guid id);

        /// <summary>
        /// Exposes every applet configuration at once, keyed by applet Guid; GetAppletConfig
        /// returns a single entry instead.
        /// </summary>
        [Obsolete("Property is deprecated, use method 'GetAppletConfig' instead.")]
        Dictionary<Guid, ConfigTokenApplet> Applets { get; }
        ConfigTokenApplet GetAppletConfig(Guid applet_id);

        String[] GetAppletProviderAlgorithms(Guid appletId, String provName);

        NativeLibraryHandle GetScenarioLibrary(Guid scenarioId);
    }
}

namespace Aladdin.CAPI.Environment
{
    /// <summary>
    /// Marked as flags so members can be combined with bitwise OR; apart from NONE, each member is
    /// a distinct single bit.
    /// </summary>
    [Flags]
    public enum LoadLibraryFlags : uint
    {
        NONE                                = 0x00000000,
        DONT_RESOLVE_DLL_REFERENCES         = 0x00000001,
        LOAD_IGNORE_CODE_AUTHZ_LEVEL        = 0x00000010,
        LOAD_LIBRARY_AS_DATAFILE            = 0x00000002,
        LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE  = 0x00000040,
        LOAD_LIBRARY_AS_IMAGE_RESOURCE      = 0x00000020,
        LOAD_LIBRARY_SEARCH_APPLICATION_DIR = 0x00000200,
        LOAD_LIBRARY_SEARCH_DEFAULT_DIRS    = 0x00001000,
        LOAD_LIBRARY_SEARCH_DLL_LOAD_DIR    = 0x00000100,
        LOAD_LIBRARY_SEARCH_SYSTEM32        = 0x00000800,
        LOAD_LIBRARY_SEARCH_USER_DIRS       = 0x00000400,
        LOAD_WITH_ALTERED_SEARCH_PATH       = 0x00000008
    }
}
