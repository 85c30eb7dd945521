using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aladdin.Logging;
using PostSharp.Aspects;

namespace Aladdin.CAPI {
    /// <summary>
    /// Composite provider of SCard readers and tokens
    /// </summary>
    [PublicAspect]
    public partial class TokenServicesProvider : IAppletSelector, IAppletProvider, IEnumerable<IAppletProvider> {
        /// <summary>
        /// Exposes the underlying logging subsystem for any claseses
        /// which expose their underlying services
        /// </summary>
        public readonly ILog Log;

        private List<IAppletProvider> _appProviders;

        /// <summary>
        /// Create the token providers localized to the specified session
        /// </summary>
        /// <param name="providers">Specify a list of individual iAppletProviders to hook up</param>
        public TokenServicesProvider(IEnumerable<IAppletProvider> providers) {
            Log = Environment.Log4Net.Instance;
            _appProviders = new List<IAppletProvider>();
            // The given sequence is copied into a new list here, so a lazy sequence passed in is
            // enumerated only once, at construction.
            _appProviders.AddRange(providers);
        }

        IAppletDescription[] IAppletProvider.SupportedApplets {
            get {
                // Applets are concatenated in provider order with no removal of duplicates, so an
                // applet supported by two providers appears twice.
                List<IAppletDescription> result = new List<IAppletDescription>();
                foreach (var prov in _appProviders)
                    result.AddRange(prov.SupportedApplets);
                return result.ToArray();
            }
        }

        /// <summary>
        /// Adds provides to the provider list. 
        /// </summary>
        /// <param name="providers">Specify a list of individual iAppletProviders to hook up</param>
        public void AddProviders(IEnumerable<IAppletProvider> providers) {
            _appProviders.AddRange(providers);
        }

        /// <summary>
        /// Returns an enumerated list of providers
        /// </summary>
        /// <returns></returns>
        IEnumerator<IAppletProvider> IEnumerable<IAppletProvider>.GetEnumerator() {
            // Adding providers while a caller enumerates this list makes the enumerator throw on
            // its next step.
            return _appProviders.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return _appProviders.GetEnumerator();
        }

        /// <summary>
        /// Implementation of IAppletProvider.GetSCardApplets
        /// </summary>
        /// <param name="readerSession"></param>
        /// <returns></returns>
        IApplet[] IAppletProvider.GetSCardApplets(IReaderSession readerSession) {
            List<IApplet> arrayApplets = new List<IApplet>();
            // Read once before the loop, so a session the caller had already locked is never
            // locked or unlocked here; only locks taken inside this method are released.
            bool wasLockedOnEntry = readerSession.IsLocked();

            foreach (var prov in _appProviders) {
                try {
                    //If the session is not already locked and the provider requires a lock
                    //we will do so now
                    if (!wasLockedOnEntry && prov.LockRequired == LockRequierdEnum.needLock)
                        readerSession.Lock();
                    // The inner finally releases the lock even when the provider throws, so the
                    // next provider starts with the session back in its entry state.
                    try {
                        var arrayResult = prov.GetSCardApplets(readerSession);
                        arrayApplets.AddRange(arrayResult);
                    }
                    finally {
                        //If the session was not locked on entry and we locked it
                        //to call the underlying provider we now unlock
                        if (!wasLockedOnEntry && prov.LockRequired == LockRequierdEnum.needLock)
                            readerSession.Unlock();
                    }
                }
                catch (Exception e) {
                    // A failing provider is logged and skipped; applets already collected from
                    // earlier providers are kept and the remaining providers still run.
                    Log.Write(
                        "EnvLogging",
                        LogLevel.Error,
                        string.Format("Error enumerating applets on {0}: {1}", prov.GetType().Name, e)
                    );
                }
            }
            // An empty provider list, or one where every provider failed, yields an empty array
            // rather than null.
            return arrayApplets.ToArray();
        }
    }
}
