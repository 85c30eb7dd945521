/*
 * Checks contract-level behavior shared with the EMS side and the client. An exception code must
 * map to its message. A server action result must round-trip through a base-typed
 * DataContractSerializer using resolver-supplied known types. KeysBackup blobs must round-trip,
 * with legacy input accepted. A client profile must map to client settings by value code.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Aladdin.EMS.Common;
using Aladdin.EMS.Common.Exceptions;
using Aladdin.EMS.Common.ServerActions;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.WCF;
using Xunit;

namespace MelmeLin.Contracts.Tests
{
    public class EmsContractsTests
    {
        [Fact]
        public void EmsExceptionCodeGivesItsLocalizedMessage()
        {
            var ex = new CryptoDeviceManagerException(CryptoDeviceManagerException.E_EMS_CRYPTO_DEVICE_NOT_FOUND);

            // The message is the localized text for this code.
            Assert.Equal("Криптоключ не найден.", ex.Message);
        }

        [Fact]
        public void ServerActionResultCrossesTheWireAsItsBaseWithTheResolversKnownTypes()
        {
            // Initialize has to run before GetKnownTypes, because it supplies the resolver that
            // lists the derived result types.
            KnownTypeHelper.Initialize(new IKnownTypeResolver[] { new ServerActionKnownTypeResolver() });
            // The serializer is declared for the base type. A derived instance round-trips only if
            // it is among the known types.
            var serializer = new DataContractSerializer(typeof(ServerActionResultBase), KnownTypeHelper.GetKnownTypes(null));
            var stream = new MemoryStream();

            serializer.WriteObject(stream, new GetCpCaVersionResult { Version = CpCaVersion.CpCa20 });
            stream.Position = 0;

            // Comes back as the derived type, with its Version intact.
            var result = Assert.IsType<GetCpCaVersionResult>(serializer.ReadObject(stream));
            Assert.Equal(CpCaVersion.CpCa20, result.Version);
        }

        [Fact]
        public void KeysBackupKeepsPasswordAndDataAndTakesUnmarkedDataAsLegacy()
        {
            byte[] blob = KeysBackup.Serialize(new byte[] { 1, 2, 3 }, "secret");

            KeysBackup backup = KeysBackup.Deserialize(blob);
            Assert.Equal("secret", backup.Password);
            Assert.Equal(new byte[] { 1, 2, 3 }, backup.Data);

            // Bytes that Serialize did not produce are taken whole as data.
            KeysBackup legacy = KeysBackup.Deserialize(new byte[] { 9, 8 });
            Assert.Equal(new byte[] { 9, 8 }, legacy.Data);
            // A legacy backup's password equals the one that Deserialize(null) yields, whatever
            // that value is.
            Assert.Equal(KeysBackup.Deserialize(null).Password, legacy.Password);
        }
    }

    public class ClientContractsTests
    {
        [Fact]
        public void ClientProfileFromTheServerMapsToClientSettingsByValueCode()
        {
            // Settings are matched to these values by their Code strings.
            var stored = new Profile
            {
                ValuesObj = new[]
                {
                    new ProfileValue { Code = "RegularySyncTimeout", Value = 300 },
                    new ProfileValue { Code = "EnableLock", Value = true },
                    new ProfileValue { Code = "SelfPublishAssigned", Value = (int)SelfEnrollTypes.Auto }
                }
            };
            // The client profile is built only from the stored values, as it would arrive from the
            // server.
            var profiles = new ClientProfiles { ClientProfile = new Profile { ProfileValues = stored.ProfileValues } };

            var settings = profiles.ToSettings().ClientProfileSettings;

            Assert.Equal(300, settings.TimerEventTimeoutSec);
            Assert.True(settings.EnableLock);
            Assert.Equal(SelfEnrollTypes.Auto, settings.SelfPublishAssigned);
            // A value that is not in the profile leaves its setting false.
            Assert.False(settings.RunSyncAfterTimer);
            // With no client profile, ToSettings returns null.
            Assert.Null(new ClientProfiles().ToSettings());
        }
    }
}
