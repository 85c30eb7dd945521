/*
 * Keeps a locked map of the physical tokens that are connected now, keyed by UniqueTokenID, and
 * reports which tokens appeared or disappeared since the last refresh. RefreshTokensList asks the
 * token service for connected tokens, plus card readers when the service also implements
 * ITokenService2, drops unusable entries, compares the rest with the stored map and then swaps in
 * the fresh instances. GetTokens returns a snapshot of the map without querying the service. Both
 * paths hold the base class's TokensSyncRoot, so a snapshot never sees a half-applied update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using SYRERIX.Common;
using log4net;

using MelmeLin.Client.UI.Extensibility.Localization;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.UI.Extensibility.TokenInventory.Auditors
{
    [Trace]
    public sealed class TALTokenAuditor : BaseTokenAuditor, ITokenAuditor
    {
        #region Static members

        private static readonly ILog logger;


        static TALTokenAuditor() {
            logger = LogManager.GetLogger(typeof(TALTokenAuditor).Name);
        }

        #endregion

        #region Instance members

        private readonly ITokenService m_TokenService;
        private readonly ICryptoService m_CryptoService;
        private bool m_AlreadyRaisedAboutUnknownDeviceByTimer;
        /// <summary>
        /// Any token whose ModelId is in this list is treated like an unknown token and dropped
        /// during a refresh.
        /// </summary>
        private string[] m_UnsupportedTokenModels = new[] { "5C71609D-BD60-442D-9744-A779EA4C1485", "548863BD-948C-4DCA-8C68-9AC7B8A404CD" };
        /// <summary>
        /// Holds the last accepted token list. UpdateTokensList writes it and GetTokens reads it,
        /// both under TokensSyncRoot.
        /// </summary>
        private Dictionary<string, IPhysicalToken> m_Tokens = new Dictionary<string, IPhysicalToken>();
        /// <summary>
        /// Raised once for each rejected token during a refresh whose source is not Timer, carrying
        /// the localized unknown-token message.
        /// </summary>
        public event EventHandler<TextEventArgs> OnInvalidToken;

        #endregion

        #region Public methods

        public IPhysicalToken[] GetTokens() {
            IPhysicalToken[] result;
            // Copying the values inside the lock gives callers an array that later refreshes
            // cannot change.
            lock (TokensSyncRoot) {
                result = m_Tokens.Values.ToArray();
            }
            logger.DebugFormat("returned {0} tokens", result.Length);
            return result;
        }

        public IPhysicalToken[] RefreshTokensList(out IPhysicalToken[] AddedTokens, out IPhysicalToken[] RemovedTokens,
                                                  ECommandSource source) {
            IPhysicalToken[] result;
            // Failures from the service or from the map update are logged here and rethrown
            // unchanged, so the debug lines below run only on success.
            try { result = UpdateTokensList(out AddedTokens, out RemovedTokens, source); } catch (Exception ex) { logger.Error(ex); throw; }
            logger.DebugFormat("returned {0} tokens", result.Length);
            logger.DebugFormat("Added {0} tokens", AddedTokens.Length);
            logger.DebugFormat("Removed {0} tokens", RemovedTokens.Length);
            return result;
        }

        #endregion

        #region Ctor

        public TALTokenAuditor(ITokenService tokenService, ICryptoService cryptoService) {
            m_TokenService = tokenService;
            m_CryptoService = cryptoService;
        }

        #endregion

        #region Private methods

        private void DumpTokensArray(IPhysicalToken[] tokens) {
            if (tokens == null)
                return;

            if (logger.IsDebugEnabled) {
                logger.DebugFormat("TokenService returned {0} tokens", tokens.Length);
                foreach (var t in tokens) {
                    if (t != null) {
                        logger.DebugFormat("\tTokenId: {0}, TokenType: {1}, Label: {2}, ModelId: {3}", t.TokenId, t.TokenType, t.GetTokenLabel(), t.ModelId);
                    }
                    else {
                        logger.Debug("\tNull element detected!");
                    }
                }
            }
        }

        /// Analyzes tokens list, returned by TAL Token Service
        /// Prepares arrays of added and removed tokens
        /// Updates internal tokens list 
        private IPhysicalToken[] UpdateTokensList(out IPhysicalToken[] AddedTokens, out IPhysicalToken[] RemovedTokens,
                                                  ECommandSource source) {
            IPhysicalToken[] result;

            lock (TokensSyncRoot) {
                // Prepare output parameters
                AddedTokens = new IPhysicalToken[0];
                // Both outputs start as empty arrays rather than null, so callers and the logging
                // in RefreshTokensList can read Length when nothing changed.
                RemovedTokens = new IPhysicalToken[0];

                // get all connected tokens
                var dirtyTokens = m_TokenService.GetConnectedTokens(false);

                // get connected attached readers
                var tss2 = m_TokenService as ITokenService2;
                // Readers are appended only when the service exposes the extended interface;
                // otherwise only the GetConnectedTokens result is used.
                if (tss2 != null) {
                    var readers = tss2.GetConnectedCardReaders();
                    dirtyTokens = dirtyTokens.Concat(readers).ToArray();
                }

                // check that they are...
                dirtyTokens.CheckNull("dirtyTokens");

                // filter unsupported and empty tokens
                var currentTokens = FilterDirtyTokens(dirtyTokens, source);

                // Logs each accepted token's id, type, label and model only when debug logging is
                // enabled.
                DumpTokensArray(currentTokens);

                // Detect changes in token list
                var existingTokens = m_Tokens.Values;
                // Removed and added sets come from Except, using the token type's equality. For
                // example, stored {A, B} and connected {B, C} give z = [A] and x = [C].
                var z = existingTokens.Except(currentTokens).ToList();
                var x = currentTokens.Except(existingTokens).ToList();

                // Update internal list
                if (z.Any()) {
                    z.ForEach(t => {
                                  // Removal goes by UniqueTokenID, so the stored entry under that
                                  // key goes even if it is a different instance.
                                  m_Tokens.Remove(t.UniqueTokenID);
                                  logger.DebugFormat("\tRemoved token: {0}", t.UniqueTokenID);
                              });

                    RemovedTokens = z.ToArray();
                }
                if (x.Any()) {
                    x.ForEach(a => {
                                  // Dictionary.Add throws if the UniqueTokenID is already a key,
                                  // and that exception reaches the caller through
                                  // RefreshTokensList.
                                  m_Tokens.Add(a.UniqueTokenID, a);
                                  logger.DebugFormat("\tAdded token: {0}", a.UniqueTokenID);
                              });

                    AddedTokens = x.ToArray();
                }

                {
                    // update label
                    // in current implementation label, is dynamically updated according to tokens state
                    var keys = m_Tokens.Keys.ToArray();
                    // Looping over a copied key array allows assigning m_Tokens[key] inside the
                    // loop without breaking an enumerator.
                    for (var i = 0; i < keys.Length; i++) {
                        var key = keys[i];
                        // The match ignores case, so the stored entry for key "ab" is replaced by
                        // a connected token reporting "AB". In the earlier example, B's stored
                        // instance becomes the newly returned one and carries its current label.
                        var updated = currentTokens.FirstOrDefault(t => StringComparer.InvariantCultureIgnoreCase.Equals(t.UniqueTokenID, key));
                        if (updated != null) {
                            logger.DebugFormat("Old label: {0}, New label:{1}", m_Tokens[key].GetTokenLabel(), updated.GetTokenLabel());
                            m_Tokens[key] = updated;
                        }
                    }
                }

                // return changed list back

                result = m_Tokens.Values.ToArray();
            }

            return result;
        }

        private IPhysicalToken[] FilterDirtyTokens(IEnumerable<IPhysicalToken> dirtyTokens, ECommandSource source) {
            var result = new List<IPhysicalToken>();
            foreach (var t in dirtyTokens) {
                // A token is rejected when it is null, has Unknown type, has an empty TokenId, or
                // has a model in m_UnsupportedTokenModels.
                if (t == null || t.TokenType == TokenType.Unknown || string.IsNullOrEmpty(t.TokenId)
                    || m_UnsupportedTokenModels.Contains(t.ModelId)) {
                    logger.Debug("Detected unknown token");
                    // Timer-driven refreshes drop the token without notice; any other source
                    // raises OnInvalidToken for it before moving on.
                    if (source == ECommandSource.Timer) {
                        logger.Debug("There is no need to raise OnInvalidToken by Timer. Skip..");
                        continue;
                    }
                    var message = Messages.E_EAP_AGENT_TOKEN_UNKNOWN;
                    logger.DebugFormat("Source: {0}, Event text: {1}", source, message);
                    this.OnInvalidToken.RaiseEventAsyncAndSafe(this, new TextEventArgs { Text = message });
                }
                else {
                    result.Add(t);
                }
            }
            // Accepted tokens keep the service's order, with card readers after ordinary tokens.
            return result.ToArray();
        }

        #endregion
    }
}
