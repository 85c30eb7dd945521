// Written for this build: the description of an installed crypto plug-in that the plug-in utilities
// (MelmeLin.Cryptography.Utils) fill and IIntegrationManager.GetCryptoPluginsInfo returns.
using System;

namespace MelmeLin.Admin.Interfaces.Crypto
{
    public class CryptoPluginInfo
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool Active { get; set; }

        public AlgorithmInfo[] Algorithms { get; set; }

        public Version Version { get; set; }

        public string Path { get; set; }

        public string ResourcePath { get; set; }
    }
}
