/*
 * Builds a snapshot of update settings from a Profile's named values. It deserializes the package
 * list, parses the binary version and assembles an UpdateSchedule from the schedule fields.
 * HasMatchingSchedule compares two snapshots on their enabled flag and schedule only. It ignores
 * the packages, the version and both intervals.
 */
using System;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.Updater;

namespace MelmeLin.Client.Components
{
    internal class UpdateProfileData
    {
        /// <summary>
        /// Never null after construction: a missing or empty "Packages" value gives an empty array.
        /// </summary>
        public PackageLocation[] PackageLocations { get; private set; }
        public int ScheduleCheckInterval { get; private set; }
        public UpdateSchedule Schedule { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Null when "BinaryVersion" is missing or empty.
        /// </summary>
        public Version BinaryVersion;
        public int RandomDelayInterval { get; set; }

        public UpdateProfileData(Profile updateProfile)
        {
            var serializedPackages = updateProfile.GetProfileValue<string>("Packages");
            if (!String.IsNullOrEmpty(serializedPackages))
            {
                var preocessedPackages =
                    SerializationHelpers.Deserialize<PackageLocations>(serializedPackages);
                PackageLocations = preocessedPackages.Packages;
            }
            else
            {
                // An empty array lets callers enumerate without a null check.
                PackageLocations = new PackageLocation[] {};
            }

            Enabled = updateProfile.GetProfileValue<bool>("EnableClientUpdate");

            var rawBinaryVersion = updateProfile.GetProfileValue<string>("BinaryVersion");
            // A non-empty string that is not a valid version makes the Version constructor throw,
            // which aborts construction of the object.
            BinaryVersion = !String.IsNullOrEmpty(rawBinaryVersion) ? new Version(rawBinaryVersion) : null;

            ScheduleCheckInterval = updateProfile.GetProfileValue<int>("ScheduleCheckInterval");

            RandomDelayInterval = updateProfile.GetProfileValue<int>("RandomDelayInterval");
            
            // StartDate is read as a non-nullable DateTime and converted, so it always has a value
            // after the constructor. That value takes part in schedule equality.
            Schedule = new UpdateSchedule
                {
                    StartDate = updateProfile.GetProfileValue<DateTime>("ScheduleStartDate"),
                    InstallHour = updateProfile.GetProfileValue<int>("ScheduleInstallHours"),
                    InstallMinute = updateProfile.GetProfileValue<int>("ScheduleInstallMinutes"),
                    OnSunday = updateProfile.GetProfileValue<bool>("ScheduleSunday"),
                    OnMonday = updateProfile.GetProfileValue<bool>("ScheduleMonday"),
                    OnTuesday = updateProfile.GetProfileValue<bool>("ScheduleTuesday"),
                    OnWednesday = updateProfile.GetProfileValue<bool>("ScheduleWednesday"),
                    OnThursday = updateProfile.GetProfileValue<bool>("ScheduleThursday"),
                    OnFriday = updateProfile.GetProfileValue<bool>("ScheduleFriday"),
                    OnSaturday = updateProfile.GetProfileValue<bool>("ScheduleSaturday")
                };
        }

        /// <summary>
        /// Returns false when the enabled flags differ. Otherwise it compares the schedules by
        /// value with UpdateSchedule.Equals, and two null schedules count as matching.
        /// </summary>
        public bool HasMatchingSchedule(UpdateProfileData other)
        {
            if (Enabled != other.Enabled)
            {
                return false;
            }
            return Schedule == null ? other.Schedule == null : Schedule.Equals(other.Schedule);
        }
    }
}
