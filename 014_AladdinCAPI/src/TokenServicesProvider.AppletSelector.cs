/*
 * Combines the applet providers held in _appProviders into one selector. Each request goes, in
 * list order, to those providers that implement IAppletSelector, and the first usable answer is
 * returned. GetPriorityApplet and GetAvailableProvidersWithPriorityByApplet first collect applets
 * through this object's own GetSCardApplets and then hand them to the matching Select method,
 * which does the delegation.
 */
using System;
using System.Linq;

namespace Aladdin.CAPI {
    /// <summary>
    /// Selection over the hooked-up providers: each provider that is itself a selector ranks
    /// its own applets; the first answer wins.
    /// </summary>
    public partial class TokenServicesProvider {
        /// <summary>
        /// Locks are taken per provider in GetSCardApplets, so the composite needs none.
        /// </summary>
        LockRequierdEnum IAppletProvider.LockRequired {
            get { return LockRequierdEnum.notUsed; }
        }

        /// <summary>
        /// Two steps on the same reader session: gather every applet, then rank them. A failed
        /// ranking surfaces as ObjectNotFoundException from SelectPriorityApplet.
        /// </summary>
        IApplet IAppletSelector.GetPriorityApplet(IReaderSession readerSession, string strProviderName) {
            IApplet[] applets = ((IAppletProvider)this).GetSCardApplets(readerSession);
            return ((IAppletSelector)this).SelectPriorityApplet(applets, strProviderName);
        }

        IProvider[] IAppletSelector.GetAvailableProvidersWithPriorityByApplet(IReaderSession readerSession, Guid appletId) {
            IApplet[] applets = ((IAppletProvider)this).GetSCardApplets(readerSession);
            return ((IAppletSelector)this).SelectProvidersWithPriorityByApplet(applets, appletId);
        }

        IApplet IAppletSelector.GetSecureLogonPriorityApplet(IReaderSession reader_session) {
            // A null answer means that provider found nothing, so the next one is asked; null is
            // returned only when every selector returns null.
            foreach (IAppletSelector selector in _appProviders.OfType<IAppletSelector>()) {
                IApplet applet = selector.GetSecureLogonPriorityApplet(reader_session);
                if (applet != null) return applet;
            }
            return null;
        }

        IApplet IAppletSelector.SelectPriorityApplet(IApplet[] applets, string strProviderName) {
            foreach (IAppletSelector selector in _appProviders.OfType<IAppletSelector>()) {
                // ObjectNotFoundException moves on to the next selector, while any other exception
                // leaves this method at once.
                try { return selector.SelectPriorityApplet(applets, strProviderName); }
                catch (ObjectNotFoundException) {}
            }
            throw new ObjectNotFoundException(Environment.Localization.Message.E_PRIORITY_APPLET_NOT_FOUND);
        }

        IProvider[] IAppletSelector.SelectProvidersWithPriorityByApplet(IApplet[] applets, Guid appletId) {
            // The loop returns on its first pass, so only the first selector is consulted and its
            // array is returned as is, even when empty; with no selector the result is an empty
            // array.
            foreach (IAppletSelector selector in _appProviders.OfType<IAppletSelector>())
                return selector.SelectProvidersWithPriorityByApplet(applets, appletId);
            return new IProvider[0];
        }
    }
}
