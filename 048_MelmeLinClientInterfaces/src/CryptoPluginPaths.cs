using System;
using System.Runtime.Serialization;

namespace MelmeLin.Client.Interfaces
{
    /// <summary>
    /// Info about crypto plugin paths.
    /// </summary>
    [DataContract]
    public class CryptoPluginPaths
    {
        /// <summary>
        /// Crypto Plugin Path
        /// </summary>
        [DataMember]
        public string PluginPath;
        /// <summary>
        /// Resource DLL path
        /// </summary>
        [DataMember]
        public string ResourcePath;
        /// <summary>
        /// Plugin guid
        /// </summary>
        [DataMember]
        public Guid PluginId;
    }
}
