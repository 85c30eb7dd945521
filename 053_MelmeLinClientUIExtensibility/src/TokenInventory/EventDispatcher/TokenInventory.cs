/*
 * Defines the data carriers for token events and a configuration object for the event dispatcher.
 * TokensInfo holds a full token list plus its added and removed parts, and the two event-args
 * classes carry either a token array or one token's connect and register state.
 * EventDispatcherConfig reads its two flags from the application settings on every get and falls
 * back to a built-in default when a setting is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows.Forms;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Common;
using MelmeLin.Transport;
using SYRERIX.Common;
using MelmeLin.Admin.Interfaces;
using System.Collections.Concurrent;

namespace MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher
{
    using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;
    using MelmeLin.Client.UI.Extensibility.TokenInventory.PeriodicExecutor;
    using System.Configuration;

    /// <summary>
    /// Generic snapshot of a token set split into all, added and removed items, each held as an
    /// array.
    /// </summary>
    internal class TokensInfo<T>
    {
        public TokensInfo()
        {
            // Starting with empty arrays keeps AddedEmpty and RemovedEmpty true until a caller
            // assigns items; a null assigned later also reads as empty.
            All = new T[0];
            Added = new T[0];
            Removed = new T[0];
        }

        public T[] All { get; set; }
        public T[] Added { get; set; }
        public T[] Removed { get; set; }

        public bool AddedEmpty { get { return Added == null || Added.Length == 0; } }
        public bool RemovedEmpty { get { return Removed == null || Removed.Length == 0; } }
    }

    public sealed class TokensEventArgs : EventArgs
    {
        public MetaToken[] Tokens;

        public TokensEventArgs(List<MetaToken> mTokens)
        {
            // ToArray copies the list into a new array, so later changes to the list do not reach
            // the event; a null list throws here.
            Tokens = mTokens.ToArray();
        }
    }
    public sealed class ConnectedDisconnectedEventArgs : EventArgs
    {
        private readonly string _tokenLabel;
        private readonly string _tokenId;
        private readonly string _modelId;
        private readonly string _modelName;
        /// <summary>
        /// These initializers are always overwritten by the constructor, so the true values never
        /// survive construction.
        /// </summary>
        private readonly bool _connected = true;
        private readonly bool _registered = true;
        public ConnectedDisconnectedEventArgs(string tokenLabel, string tokenId, string modelId, string modelName,
            bool connected, bool registered)
        {
            _tokenLabel = tokenLabel;
            _tokenId = tokenId;
            _modelId = modelId;
            _modelName = modelName;
            _connected = connected;
            _registered = registered;
        }

        public string TokenLabel { get { return _tokenLabel; } }
        public string TokenId { get { return _tokenId; } }
        public bool Connected { get { return _connected; } }
        public string ModelId { get { return _modelId; } }
        public string ModelName { get { return _modelName; } }
        public bool Registered { get { return _registered; } }

        public override string ToString()
        {
            // ModelId is not included in this text.
            return string.Format("Connected: {0}, TokenId: {1}, TokenLabel: {2}, ModelName: {3}, Registered: {4}", Connected, TokenId, TokenLabel, ModelName, Registered);
        }
    }

    public class EventDispatcherConfig : IEventDispatcherConfig
    {
        private const bool IsOnSessionUnlockEnabled_Default = true;
        private const bool IsOnTimerEventEnabled_Default = false;

        public EventDispatcherConfig()
        {
        }

        public bool IsOnSessionUnlockEnabled
        {
            get
            {
                // The setting is read again on each get, so a changed value in the loaded
                // configuration is picked up without caching; bool.TryParse accepts "true" or
                // "False" in any case, while text such as "yes" fails and yields the default true.
                string isOnSessionUnlockEnabledStr = ConfigurationManager.AppSettings["IsOnSessionUnlockEnabled"];
                bool res = false;
                if (String.IsNullOrEmpty(isOnSessionUnlockEnabledStr) ||
                    !bool.TryParse(isOnSessionUnlockEnabledStr, out res))
                {
                    return IsOnSessionUnlockEnabled_Default;
                }
                return res;
            }
        }

        public bool IsOnTimerEventEnabled
        {
            get
            {
                string isOnTimerEnabledStr = ConfigurationManager.AppSettings["IsOnTimerEventEnabled"];
                bool res = false;
                if (String.IsNullOrEmpty(isOnTimerEnabledStr) ||
                    !bool.TryParse(isOnTimerEnabledStr, out res))
                {
                    // Same rule as above, but a missing or unparsable value gives false, so the
                    // timer path stays off unless the setting says "true".
                    return IsOnTimerEventEnabled_Default;
                }
                return res;
            }
        }

        /// <summary>
        /// Plain holders the caller fills in before handing the config over; nothing here checks
        /// them for null.
        /// </summary>
        public IWin32Window Window { get; set; }

        public ControlClient Client { get; set; }

        public IClientManager ClientManager { get; set; }

        public Common.Interfaces.IExtensionManager ExtensionManager { get; set; }
    }
}
