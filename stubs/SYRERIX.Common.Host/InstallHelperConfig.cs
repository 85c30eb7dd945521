// Stand-in for SYRERIX.Common.Host.InstallHelperConfig (SYRERIX framework, not in the tree): the host
// configuration file written at installation (instance name and custom key/value parameters), read
// with XmlSerializer:
//   <InstallHelperConfig>
//     <HostConfig InstanceName="Default" />
//     <CustomParams><StringKeyValuePair Key="..." Value="..." /></CustomParams>
//   </InstallHelperConfig>
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SYRERIX.Common.Host
{
    public class InstallHelperConfig
    {
        public InstallHelperConfig()
        {
            HostConfig = new HostConfig();
            CustomParams = new StringKeyValuePairList();
        }

        public HostConfig HostConfig { get; set; }

        public StringKeyValuePairList CustomParams { get; set; }
    }

    public class HostConfig
    {
        [XmlAttribute]
        public string InstanceName { get; set; }
    }

    public class StringKeyValuePair
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    public class StringKeyValuePairList : List<StringKeyValuePair>
    {
        /// <summary>The value of the first pair with the key (case-insensitive), or null.</summary>
        public string GetValueOrDefault(string key)
        {
            foreach (StringKeyValuePair pair in this)
            {
                if (pair != null && string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                    return pair.Value;
            }
            return null;
        }
    }
}
