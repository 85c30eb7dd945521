/*
 * Converts the Profile held in the public ClientProfile field into a ClientSettings object by
 * reading each setting by key with GetProfileValue and wrapping the result. IsValid tells whether
 * that field is set. Callers must assign ClientProfile before calling ToSettings. Without it,
 * ToSettings returns null and IsValid returns false.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Transport;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.Interfaces
{
    /// <summary>
    /// Профиль клиента.
    /// </summary>
    public class ClientProfiles
    {
        /// <summary>
        /// Профиль с настрйоками клиента.
        /// </summary>
        public Profile ClientProfile;

        /// <summary>
        /// Считывает из профия настройки клиента.
        /// </summary>
        public ClientSettings ToSettings()
        {
            // A missing profile yields null rather than default settings, so callers must either
            // check the result or call IsValid first.
            if (ClientProfile == null)
            {
                return null;
            }

            // Each setting is read by its string key, and several keys differ from the property
            // they fill; for example, "RegularySyncTimeout" feeds TimerEventTimeoutSec and
            // "FastSyncTimeout" feeds TimerEventFastTimeoutSec. The keys must match the stored
            // names character for character. The self-publish and self-assignment entries are read
            // as int and cast to SelfEnrollTypes. A C# enum cast does not check that the number is
            // a defined member, so a stored 7 becomes (SelfEnrollTypes)7 as is.
            ClientProfileSettings settings = new ClientProfileSettings
            {
                TimerEventTimeoutSec = ClientProfile.GetProfileValue<int>("RegularySyncTimeout"),
                TimerEventFastTimeoutSec =
                    ClientProfile.GetProfileValue<int>("FastSyncTimeout"),
                MaxSyncFaultAttempsCount =
                    ClientProfile.GetProfileValue<int>("MaxSyncFaultAttempsCount"),
                RunSyncAfterAppStart =
                    ClientProfile.GetProfileValue<bool>("RunSyncAfterAppStart"),
                RunSyncAfterDeviceConnected =
                    ClientProfile.GetProfileValue<bool>("RunSyncAfterDeviceConnected"),
                RunSyncAfterTimer =
                    ClientProfile.GetProfileValue<bool>("RunSyncAfterTimer"),
                RunSyncAfterSessionUnlocked =
                    ClientProfile.GetProfileValue<bool>("RunSyncAfterSessionUnlocked"),
                EnableSyncForLockedToken =
                    ClientProfile.GetProfileValue<bool>("EnableSyncForLockedToken"),
                EnableSyncForRevokedToken =
                    ClientProfile.GetProfileValue<bool>("EnableSyncForRevokedToken"),
                EnableAutoPhysicalUnlock =
                    ClientProfile.GetProfileValue<bool>("EnableAutoPhysicalUnlock"),
                SelfPublishAssigned =
                    (Common.Crypto.SelfEnrollTypes)
                        ClientProfile.GetProfileValue<int>("SelfPublishAssigned"),
                SelfPublishNotRegistered =
                    (Common.Crypto.SelfEnrollTypes)
                        ClientProfile.GetProfileValue<int>("SelfPublishNotRegistered"),
                SelfPublishRegistered =
                    (Common.Crypto.SelfEnrollTypes)
                        ClientProfile.GetProfileValue<int>("SelfPublishRegistered"),
                EnableReplace =
                    ClientProfile.GetProfileValue<bool>("EnableReplace"),
                EnableLock =
                    ClientProfile.GetProfileValue<bool>("EnableLock"),
                EnableDamageLossReport =
                    ClientProfile.GetProfileValue<bool>("EnableDamageLossReport"),
                EnablePhysicalUnlock =
                    ClientProfile.GetProfileValue<bool>("EnablePhysicalUnlock"),
                ChangeAppletCredentialsPeriod =
                    ClientProfile.GetProfileValue<int>("ChangeAppletCredentialsPeriod"),
                ChangeAppletCredentialsLegalPeriod =
                    ClientProfile.GetProfileValue<int>("ChangeAppletCredentialsLegalPeriod"),
                ChangeAppletCredentialsExpiredPeriod =
                    ClientProfile.GetProfileValue<int>("ChangeAppletCredentialsExpiredPeriod"),
                SelfAssignmentNotRegisteredReaders =
                    (Common.Crypto.SelfEnrollTypes)
                        ClientProfile.GetProfileValue<int>("SelfAssignmentNotRegisteredReaders"),
                SelfAssignmentRegisteredReaders =
                    (Common.Crypto.SelfEnrollTypes)
                        ClientProfile.GetProfileValue<int>("SelfAssignmentRegisteredReaders"),
            };

            // The new ClientSettings gets only its ClientProfileSettings member set here. Every
            // value comes from the profile read above.
            return new ClientSettings { ClientProfileSettings = settings };
        }

        /// <summary>
        /// Определяет, задан ли профиль.
        /// </summary>
        [Trace]
        public bool IsValid()
        {
            // Checks only that a Profile object is assigned, not that it contains any of the keys
            // ToSettings reads.
            return ClientProfile != null;
        }
    }
}
