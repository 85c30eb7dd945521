/*
 * Registers the PIN quality validators under per-token-type keys, plus one enrollment wizard
 * extension, with the extension manager. Several keys reuse the same validator class, so tokens
 * that share a family get identical rules. Each registration passes a fresh instance together with
 * a ContainerControlledLifetimeManager, which in Unity holds that single instance for the
 * container's lifetime.
 */
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Interfaces;
using Unity.Lifetime;
using MelmeLin.Common.UI.Wizards.Tokens;
using Aladdin.EMS.TokenExtension.LASER;
using Aladdin.EMS.TokenExtension.PRO;
using Aladdin.EMS.TokenExtension.Wizards;
using Aladdin.EMS.TokenExtension.Cryptotoken;

namespace Aladdin.EMS.TokenExtension
{
    /// <summary>
    /// Marking both extension points makes this registrar run for the admin UI as well as the
    /// client UI.
    /// </summary>
    [ExtensionPoint("AdminUI")]
    [ExtensionPoint("ClientUI")]
    public class TokenRegistrar : IExtensionRegistrar
    {
        public void RegisterExtensions(IExtensionManager extensionManager)
        {
            // Two keys get separate instances of the same validator class. A lookup by either key
            // therefore produces the same pinLen/mixChars-based rules.
            extensionManager.RegisterInstance<IPINQualityValidatorExtension>("PIN_VALIDATOR_PRO CardOS", new PROTokenPINQuality(),
                                                                            new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance<IPINQualityValidatorExtension>("PIN_VALIDATOR_PRO Java", new PROTokenPINQuality(),
                                                                new ContainerControlledLifetimeManager());

            // Two keys likewise share the complexity-based validator with its ASCII-only output.
            extensionManager.RegisterInstance<IPINQualityValidatorExtension>("PIN_VALIDATOR_LASER", new LaserTokenPINQuality(),
                                                                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance<IPINQualityValidatorExtension>("PIN_VALIDATOR_LASERBIO", new LaserTokenPINQuality(),
                                                                new ContainerControlledLifetimeManager());

            extensionManager.RegisterInstance<IPINQualityValidatorExtension>("PIN_VALIDATOR_Cryptotoken", new CryptotokenPINQuality(),
                                                                new ContainerControlledLifetimeManager()); 
            
            // The enrollment extension is registered under a different interface and key, so it is
            // resolved apart from the validators.
            extensionManager.RegisterInstance<IEnrollWizardExtension>("TOKEN_ENROLL_EXTENSION", new SyncTokenExtension(), new ContainerControlledLifetimeManager());
        }
    }
}
