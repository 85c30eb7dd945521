/*
 * Unit tests for common library pieces: localized exception messages, the HKCU settings storage,
 * server URL discovery from configuration, gathering known types from resolvers, parsing data
 * dictionaries with localized captions, and round trips through the XML and binary serialization
 * helpers. Registry tests each work under a fresh subkey that they delete at the end. URL
 * discovery is tested through a subclass that reads configuration from a dictionary and records
 * the names it reports as mandatory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using MelmeLin.Common.Database.Dictionaries;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.RegistrySettingsStorage;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Updater;
using MelmeLin.Common.WCF;
using Xunit;

namespace MelmeLin.Common.Tests
{
    public class ExceptionTests
    {
        [Fact]
        public void LocaleExceptionCarriesCodeAndLocalizedFormattedMessage()
        {
            // The argument is formatted into the localized template, and ID is the code's name
            // rather than its text.
            var ex = new PrintingMgrException(PrintingMgrException.E_EAP_PRINTING_DOCUMENT_PRINT_IS_NOT_SUPPORTED, "Act");

            Assert.Equal("E_EAP_PRINTING_DOCUMENT_PRINT_IS_NOT_SUPPORTED", ex.ID);
            Assert.Equal("Шаблон печати 'Act' не может быть распечатан. Печать данного типа шаблонов не поддерживается.", ex.Message);
        }

        [Fact]
        public void UnknownCodeFallsBackToTheCode()
        {
            // A code with no resource entry keeps the code itself as the message.
            var ex = new EAPLocaleException("E_EAP_NOT_A_KNOWN_CODE");

            Assert.Equal("E_EAP_NOT_A_KNOWN_CODE", ex.Message);
        }
    }

    public class RegistrySettingsStorageTests
    {
        [Fact]
        public void ValuesAreWrittenAndReadBackThroughTheRegistry()
        {
            // A new GUID subkey per run keeps the tests apart from each other and from real
            // settings; it is deleted at the end.
            string path = @"Software\MelmeLin.Common.Tests\" + Guid.NewGuid().ToString("N");
            var storage = new RegistrySettingsStorageHKCU(path);
            var changed = new List<string>();
            storage.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            storage["Settings", "Culture"] = "en";

            Assert.Equal("en", new RegistrySettingsStorageHKCU(path)["Settings", "Culture"]);
            // The three-argument indexer returns the given default when the value is missing, here
            // 42.
            Assert.Equal(42, storage["Settings", "Missing", 42]);
            // PropertyChanged fires once per write and carries only the value name, not the
            // section.
            Assert.Equal(new[] { "Culture" }, changed);
            Assert.Equal("en", Helpers.GetCultureNameFromHKCURegistry(path).Name);

            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(path);
        }

        [Fact]
        public void AssigningNullClearsTheSetting()
        {
            string path = @"Software\MelmeLin.Common.Tests\" + Guid.NewGuid().ToString("N");
            var storage = new RegistrySettingsStorageHKCU(path);
            storage["SessionManager", "LastCredentialsType"] = "Password";

            // Assigning null clears the value, so the read below falls back to its default.
            storage["SessionManager", "LastCredentialsType"] = null;

            Assert.Equal("none", storage["SessionManager", "LastCredentialsType", "none"]);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(path);
        }
    }

    public class ServerUrlDiscoveryTests
    {
        /// <summary>Configuration as the client reads it, from a table instead of the registry.</summary>
        private class ConfiguredDnsQuery : StsSpecificDnsQuery
        {
            private readonly Dictionary<string, string> m_Config;

            public ConfiguredDnsQuery(Dictionary<string, string> config) : base(null)
            {
                m_Config = config;
            }

            /// <summary>
            /// Filled by OnMandatoryParams in the order the base query reports the names.
            /// </summary>
            public List<string> Mandatory = new List<string>();

            protected override string GetConfigParam(string name, string defaultValue)
            {
                string value;
                // A name missing from the dictionary yields the default the base query passes in.
                return m_Config.TryGetValue(name, out value) ? value : defaultValue;
            }

            protected override void OnMandatoryParams(List<string> names)
            {
                Mandatory.AddRange(names);
            }
        }

        [Fact]
        public void FailedSrvLookupFallsBackToTheConfiguredUrls()
        {
            // The .invalid top-level domain is reserved and never resolves, so the SRV lookup
            // always fails and the configured addresses are used.
            var query = new ConfiguredDnsQuery(new Dictionary<string, string>
                {
                    { "DnsName", "no-such-domain.invalid" },
                    { "StsAddress", "http://sts.example:9011/EAPEngine/Default/STS" },
                    { "ServerAddress", "http://cm.example:9009/EAPEngine/Default/ClientManager" }
                });

            Assert.Equal("http://sts.example:9011/EAPEngine/Default/STS", query.GetStsUrl());
            // The federation URL is built from ServerAddress: its last segment ClientManager
            // becomes ClientManagerFederation.
            Assert.Equal("http://cm.example:9009/EAPEngine/Default/ClientManagerFederation", query.GetClientManagerFederationUrl());
            Assert.True(query.NeedReconfiguration);
        }

        [Fact]
        public void WithoutConfiguredUrlsTheDefaultsAreUsed()
        {
            // DNS search off and no addresses configured: localhost defaults on ports 9011 and
            // 9009 are used, and both address names are reported as mandatory, StsAddress first.
            var query = new ConfiguredDnsQuery(new Dictionary<string, string> { { "UseDNSSearch", "False" } });

            Assert.Equal("http://localhost:9011/EAPEngine/Default/STS", query.GetStsUrl());
            Assert.Equal("http://localhost:9009/EAPEngine/Default/ClientManagerConnectivity", query.GetClientManagerConnectivityUrl());
            Assert.Equal(new[] { "StsAddress", "ServerAddress" }, query.Mandatory);
        }

        [Fact]
        public void MalformedConfiguredUrlGivesEmptyUrl()
        {
            var query = new ConfiguredDnsQuery(new Dictionary<string, string>
                {
                    { "UseDNSSearch", "False" }, { "StsAddress", "sts.example/STS" }, { "ServerAddress", "x" }
                });

            // An address without a scheme is not taken as a URL, and the result is an empty string
            // rather than an exception.
            Assert.Equal(string.Empty, query.GetStsUrl());
        }
    }

    public class KnownTypeTests
    {
        private class Resolver : IKnownTypeResolver
        {
            private readonly Type[] m_Types;
            public Resolver(params Type[] types) { m_Types = types; }
            public IEnumerable<Type> GetTypes() { return m_Types; }
        }

        [Fact]
        public void KnownTypesAreGatheredFromAllResolvers()
        {
            // Types come back in resolver order, the first resolver's types followed by the
            // second's.
            KnownTypeHelper.Initialize(new IKnownTypeResolver[]
                {
                    new Resolver(typeof(EqualFilterParameter)), new Resolver(typeof(PackageLocation), typeof(SortParameter))
                });

            Assert.Equal(new[] { typeof(EqualFilterParameter), typeof(PackageLocation), typeof(SortParameter) },
                KnownTypeHelper.GetKnownTypes(null).ToArray());
        }
    }

    public class DataDictionaryTests
    {
        [Fact]
        public void DictionaryIsParsedWithLocalizedCaptions()
        {
            // Captions of the form @KEY are resolved from this resource set.
            var messages = new ResourceManager("MelmeLin.Common.Exceptions.PrintingMgrMessages", typeof(EAPException).Assembly);

            // Reads the embedded dictionaries under the given namespace; Single requires that
            // exactly one is found.
            DataDictionary dictionary = DataDictionaryHelper.GetParsedDictionaries(
                typeof(DataDictionaryTests).Assembly, "MelmeLin.Common.Tests.Dictionaries", new[] { messages }).Single();

            Assert.Equal("PrintTemplateType", dictionary.TableName);
            Assert.True(dictionary.Fields[0].IsIdentity);
            object[][] rows = dictionary.Data.ToArray();
            // Values are converted to the field types; a caption key found in the resources is
            // replaced by its localized text.
            Assert.Equal(new object[] { 1, "Не удалось создать шаблон. Попробуйте еще раз, или обратитесь к системотехнику.", true }, rows[0]);
            Assert.Equal(new object[] { 2, "Plain caption", false }, rows[1]);
            // A key with no resource entry is kept as written, and a missing third value becomes
            // null.
            Assert.Equal(new object[] { 3, "@NO_SUCH_KEY", null }, rows[2]);
        }

        [Fact]
        public void RowWithWrongNumberOfValuesIsRejected()
        {
            // The single field declared against the two values in the row makes the parser throw.
            const string xml = "<dictionaries><dictionary tableName='T'><fields><field name='Id' type='Int'/></fields>" +
                               "<data><values>1,2</values></data></dictionary></dictionaries>";

            Assert.Throws<DataDictionaryParserException>(() => new DataDictionaryParser().Parse(xml));
        }
    }

    public class SerializationTests
    {
        [Fact]
        public void XmlAndBinaryHelpersRoundTrip()
        {
            var locations = new PackageLocations(new[] { new PackageLocation { Path = "http://updates.example/pkg", Version_X64 = "2.0" } });

            string xml = SerializationHelpers.Serialize(locations);
            PackageLocation back0 = SerializationHelpers.Deserialize<PackageLocations>(xml).Packages.Single();
            Assert.Equal("http://updates.example/pkg", back0.Path);
            Assert.Equal("2.0", back0.Version_X64);

            // The binary helper turns the exception into a string and back; its code and arguments
            // must survive.
            string text = BinarySerializationHelpers.SerializeString(new EAPException("msg", "E_EAP_INTERNAL_ERROR", 7));
            var back = BinarySerializationHelpers.DeserializeString<EAPException>(text);
            Assert.Equal("E_EAP_INTERNAL_ERROR", back.ID);
            Assert.Equal(new object[] { 7 }, back.Args);

            var dictionary = new XmlSerializableDictionary<string, object> { { "Count", 3 }, { "Name", "plan" } };
            string dictionaryXml = XmlSerializationHelpers.Serialize(dictionary);
            var dictionaryBack = XmlSerializationHelpers.Deserialize<XmlSerializableDictionary<string, object>>(dictionaryXml);
            // The dictionary keeps each value's type through XML, so Count comes back as the int
            // 3.
            Assert.Equal(3, dictionaryBack["Count"]);
            Assert.Equal("plan", dictionaryBack["Name"]);
        }
    }
}
