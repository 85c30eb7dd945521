/*
 * Builds token models from identity configuration by creating collectors, feature readers and
 * verifiers through reflection, then picks the model that matches the token behind a reader
 * session. AddModels maps applet descriptions from the environment's token services to their
 * configured names, and pairs each new model with its verifier in a list kept sorted by priority.
 * IdentyfyModel first gathers named identity data from every collector, then asks the verifiers in
 * that order and returns the first model accepted, or null. Both loops lock the session around a
 * component that needs it, but only if the caller had not locked it already. Load errors are
 * logged and rethrown wrapped, while identification errors are swallowed.
 */
using System;
using System.Collections.Generic;

using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using Aladdin.Logging;

namespace Aladdin.CAPI {
    internal class TokenModelProvider : ITokenModelProvider {
        #region Private Members
        /// <summary>
        /// Shared with every created collector, feature reader and model, and used for logging and
        /// configuration lookups; it must be set before AddModels runs.
        /// </summary>
        private TokenEnvironment                            m_TokenEnvironment = null;
        /// <summary>
        /// Grows with each AddModels call; nothing removes duplicates, so loading the same
        /// configuration twice runs each collector twice.
        /// </summary>
        private List<ITokenIdentityCollector>               m_TokenIdentityCollectors = new List<ITokenIdentityCollector>();
        /// <summary>
        /// Kept sorted ascending by the verifier's Priority string, so the comparison is textual:
        /// "10" sorts before "9".
        /// </summary>
        private List<KeyValuePair<ITokenModelVerifier, ITokenModel>>  m_TokenModelVerifiers = new List<KeyValuePair<ITokenModelVerifier, ITokenModel>>();
        /// <summary>
        /// Holds models in load order; SupportedTokenModels exposes this order.
        /// </summary>
        private List<ITokenModel>                           m_TokenModels = new List<ITokenModel>();
        #endregion

        [PublicAspect]
        public TokenModelProvider(TokenEnvironment env, ConfigTokenIdentity inIdentityConfig) {
            // Assigned before AddModels because that method reads the environment right away.
            m_TokenEnvironment = env;
            AddModels(inIdentityConfig);
        }

        #region Public Interface
        [PublicAspect]
        public void AddModels(ConfigTokenIdentity inIdentityConfig) {
            ConfigTokenVerifierCollection tokenModelVerifiersCnfg = inIdentityConfig.IdentityVerifiers;
            ConfigTokenUniqueCollectorCollection tokenUniqueCollectorsCnfg = inIdentityConfig.UniqueCollectors;
            ConfigTokenFeatureReaderCollection tokenFeatureReadersCnfg = inIdentityConfig.FeatureReaders;

            m_TokenEnvironment.WriteLog(LogLevel.Debug, "Load token data collector classes");
            // Теперь необходимо просто подгрузить все доступные collector-ы сразу
            foreach (ConfigTokenInfoCollector infoColector in inIdentityConfig.IdentityCollectors) {
                try {
                    // Passing true makes GetType throw for an unknown class name rather than
                    // return null; the type also needs a constructor taking the environment, or
                    // CreateInstance fails.
                    System.Type collectorType = System.Type.GetType(infoColector.Class, true);
                    ITokenIdentityCollector tokenIdentityCollector = (ITokenIdentityCollector)Activator.CreateInstance(
                        collectorType, m_TokenEnvironment);
                    m_TokenIdentityCollectors.Add(tokenIdentityCollector);
                } catch (Exception ex) {
                    m_TokenEnvironment.WriteLog(LogLevel.Error, "Token data collector {0} failed to load", infoColector.Class);
                    // One failing collector aborts the whole call, and collectors already added in
                    // this call stay registered.
                    throw new CollectorLoadException(ex);
                }
            }

            m_TokenEnvironment.WriteLog(LogLevel.Debug, "Load token models classes");

            // сформируем массив доступных имен Апплетов
            Dictionary<string, IAppletDescription> appletProvider = new Dictionary<string, IAppletDescription>();
            // Keyed by the configured applet name, because model configurations refer to applets
            // by name while the services report ids.
            foreach(IAppletDescription ad in ((IAppletProvider)m_TokenEnvironment.TokenServices).SupportedApplets) {
                try {
                    ConfigTokenApplet appletConfig = m_TokenEnvironment.Applets[ad.Id];
                    // A second applet with the same configured name makes Dictionary.Add throw
                    // ArgumentException, which this catch does not handle.
                    appletProvider.Add(appletConfig.Name, ad);
                } catch(InvalidOperationException ex) {
                    m_TokenEnvironment.WriteLog(LogLevel.Error, "applet {0} is absent in corresponding section", ad.Id);
                    throw new ConfigAppletNotFoundException(ex);
                }
            }

            foreach (ConfigTokenModel tokenModelConfig in inIdentityConfig.Models) {
                try {
                    ITokenFeatureReader featureReader = null;
                    // Если specified feature reader, найдем его и подсунем TokenModel-у
                    if (tokenModelConfig.FeatureReader != null && tokenModelConfig.FeatureReader.Length > 0) {
                        m_TokenEnvironment.WriteLog(LogLevel.Debug, "Loading feature reader: {0}", tokenModelConfig.FeatureReader);
                        System.Type featureReaderType = System.Type.GetType(tokenFeatureReadersCnfg[tokenModelConfig.FeatureReader].Class, true);
                        featureReader = (ITokenFeatureReader) Activator.CreateInstance(featureReaderType, m_TokenEnvironment);
                    }

                    m_TokenEnvironment.WriteLog(LogLevel.Debug, "Loading unique collector: {0}", tokenModelConfig.UniqueCollector);
                    // Unlike the feature reader, a unique collector is always required; a missing
                    // configuration entry fails the model.
                    System.Type uniqueCollectorType = System.Type.GetType(tokenUniqueCollectorsCnfg[tokenModelConfig.UniqueCollector].Class, true);
                    ITokenUniqueCollector uniqueCollector = (ITokenUniqueCollector) Activator.CreateInstance(uniqueCollectorType, m_TokenEnvironment);

                    m_TokenEnvironment.WriteLog(LogLevel.Debug, "Loading verifier: {0}", tokenModelConfig.IdentifyMethodName);
                    System.Type tokenModelVerifierType = System.Type.GetType(tokenModelVerifiersCnfg[tokenModelConfig.IdentifyMethodName].Class, true);
                    // Verifiers get their configured priority as the constructor argument, not the
                    // environment, and that value drives the sort below.
                    ITokenModelVerifier tokenModelVerifier = (ITokenModelVerifier) Activator.CreateInstance(tokenModelVerifierType,
                        tokenModelVerifiersCnfg[tokenModelConfig.IdentifyMethodName].Priority);


                    List<IAppletDescription> supportedApplets = new List<IAppletDescription>();
                    foreach (ConfigElementReference cer in tokenModelConfig.InstalledApplets) {
                        try {
                            // An unknown applet name raises KeyNotFoundException here, which
                            // becomes AppletNotFoundException and is then wrapped again by the
                            // outer catch.
                            supportedApplets.Add(appletProvider[cer.Name]);
                        } catch(Exception ex) {
                            m_TokenEnvironment.WriteLog(LogLevel.Error, "invalid model, applet {0} does not exist", cer.Name);
                            throw new AppletNotFoundException(ex);
                        }
                    }

                    m_TokenEnvironment.WriteLog(LogLevel.Debug, "Create model: {0}", tokenModelConfig.FriendlyName);
                    // The model is only built after all its parts have loaded, so a failing model
                    // leaves no partial entry in either list.
                    ITokenModel tokenModel = new TokenModel(m_TokenEnvironment, tokenModelConfig, uniqueCollector, featureReader,
                        supportedApplets.ToArray());
                    m_TokenModels.Add(tokenModel);

                    m_TokenModelVerifiers.Add(new KeyValuePair<ITokenModelVerifier, ITokenModel>(tokenModelVerifier, tokenModel));
                    // The list is re-sorted after every addition, so the order holds across
                    // several AddModels calls. List.Sort is not stable, so verifiers with equal
                    // priorities may end up in any order.
                    m_TokenModelVerifiers.Sort(delegate(KeyValuePair<ITokenModelVerifier, ITokenModel> left, KeyValuePair<ITokenModelVerifier, ITokenModel> right) {
                        return String.Compare(left.Key.Priority(), right.Key.Priority() );
                    });
                } catch(Exception ex) {
                    m_TokenEnvironment.WriteLog(LogLevel.Error, "Load model failed: {0}", ex.Message);
                    // This wraps every failure for the model, including AppletNotFoundException.
                    // Models loaded earlier in the loop stay registered.
                    throw new ModelLoadException(ex);
                }
            }
        }
        #endregion

        #region ITokenModelProvider Members

        ITokenModel[] ITokenModelProvider.SupportedTokenModels() {
            // Returns a new array, so callers cannot change the internal list.
            return m_TokenModels.ToArray();
        }
        [PublicAspect]
        ITokenModel ITokenModelProvider.IdentyfyModel(IReaderSession readerSession) {
            m_TokenEnvironment.WriteLog(LogLevel.Debug, "Reading token data for identification");

            List<INamedData> tokenIdentityData = new List<INamedData>();
            // Read once. If the caller already holds the lock, this method never locks or unlocks,
            // even around components that need it.
            bool bAlreadyLocked = readerSession.IsLocked();

            // Для каждого collector-а прочитать идентификационные данные
            foreach (ITokenIdentityCollector collector in m_TokenIdentityCollectors) {
                // Any exception from a collector, including from Lock, skips only that collector,
                // and identification continues with the data gathered so far.
                try {
                    // Only collectors marked needLock take the lock, one collector at a time, and
                    // the finally releases it.
                    if (!bAlreadyLocked && collector.LockRequired == LockRequierdEnum.needLock)
                        readerSession.Lock();
                    try {
                        INamedData[] tid = collector.ReadIdentityData(readerSession);
                        foreach (INamedData nd in tid) {
                            m_TokenEnvironment.WriteLog(LogLevel.Debug, "Identity data '{0}={1}'",
                                nd.Name(), nd.Value());
                        }
                        // Data from all collectors is joined in collector order without removing
                        // duplicates, so every verifier sees the same combined set.
                        tokenIdentityData.AddRange(tid);
                    }
                    finally {
                        // Если в этом методе была захвачена сессия, то необхохдимо ее освободить
                        if (!bAlreadyLocked && collector.LockRequired == LockRequierdEnum.needLock && readerSession.IsLocked())
                            readerSession.Unlock();
                    }
                } catch {
                    //
                    // Не выходит из за ошибок на данном этапе
                    //
                }
            }

            // Теперь начинаем вызывать все верификаторы, имея при этом заполненную коллекцию collected data
            m_TokenEnvironment.WriteLog(LogLevel.Debug, "Search for model, equal to collected data");
            INamedData[] collectedTokenData = tokenIdentityData.ToArray();
            // The sorted order decides the winner: the first verifier that accepts returns its
            // paired model, even when a later one would also match.
            foreach (KeyValuePair<ITokenModelVerifier, ITokenModel> verifier in m_TokenModelVerifiers) {
                try {
                    if(!bAlreadyLocked && verifier.Key.LockRequired == LockRequierdEnum.needLock)
                        readerSession.Lock();
                    try {
                        // Returning here still runs the finally, so a lock taken for this verifier
                        // is released before the model is returned.
                        if (verifier.Key.IsCorrectModel(collectedTokenData, verifier.Value, readerSession))
                            return verifier.Value;
                    }
                    finally {
                        if (!bAlreadyLocked && verifier.Key.LockRequired == LockRequierdEnum.needLock && readerSession.IsLocked())
                            readerSession.Unlock();
                    }
                } catch {
                    //
                    // Выбираем первый подходяший под условия, вне зависимости есть ли ошибки на этом этапе
                    //
                }
            }
            // Reached when no verifier accepts, which includes having no models loaded or every
            // verifier throwing.
            return null;
        }
        #endregion
    }
}
