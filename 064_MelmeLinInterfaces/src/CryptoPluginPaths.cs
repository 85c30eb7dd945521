/*
 * Data-contract record of a crypto plugin's file path, resource path and Guid identifier.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Interfaces
{
    [DataContract]
    public class CryptoPluginPaths
    {
        [DataMember]
        public string PluginPath;
        [DataMember]
        public string ResourcePath;
        [DataMember]
        public Guid PluginId;
    }
}
