/*
 * A value type for an update install schedule: an optional start date, an install hour and minute,
 * and one flag per weekday. Equals and GetHashCode use the same ten fields, so equal schedules
 * hash alike. ToString gives a readable summary.
 */
using System;
using System.Linq;

namespace MelmeLin.Client.Components
{
    internal class UpdateSchedule
    {
        /// <summary>
        /// Nullable, and part of equality: a null date equals only another null date.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public int InstallHour { get; set; }
        public int InstallMinute { get; set; }
        public bool OnSunday { get; set; }
        public bool OnMonday { get; set; }
        public bool OnTuesday { get; set; }
        public bool OnWednesday { get; set; }
        public bool OnThursday { get; set; }
        public bool OnFriday { get; set; }
        public bool OnSaturday { get; set; }

        public override string ToString()
        {
            // Days are listed in Sunday-first order, so the output order is fixed regardless of
            // which flags are set.
            var daysSeq = new[]
                {
                    new {Enabled = OnSunday, Name = "Sun"},
                    new {Enabled = OnMonday, Name = "Mon"},
                    new {Enabled = OnTuesday, Name = "Tue"},
                    new {Enabled = OnWednesday, Name = "Wed"},
                    new {Enabled = OnThursday, Name = "Thu"},
                    new {Enabled = OnFriday, Name = "Fri"},
                    new {Enabled = OnSaturday, Name = "Sat"}
                };
            var enabledDays = string.Join(",", daysSeq.Where(x => x.Enabled).Select(x => x.Name));
            // The hour shown is InstallHour plus the whole hours of the local zone's base UTC
            // offset, which leaves out daylight saving. For example, 2 with an offset of +3 prints
            // as 05, and the minute 7 prints as 07.
            return string.Format("StartDate={0}, Time={1:0#}:{2:0#}, Weekdays={3}",
                StartDate, InstallHour + TimeZoneInfo.Local.BaseUtcOffset.Hours, InstallMinute,
                                enabledDays);
        }

        /// <summary>
        /// Returns false for null or for any object that is not an UpdateSchedule. Otherwise it
        /// compares all ten fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as UpdateSchedule;
            if (o == null) return false;
            return InstallHour == o.InstallHour &&
                   InstallMinute == o.InstallMinute &&
                   OnSunday == o.OnSunday &&
                   OnMonday == o.OnMonday &&
                   OnTuesday == o.OnTuesday &&
                   OnWednesday == o.OnWednesday &&
                   OnThursday == o.OnThursday &&
                   OnSaturday == o.OnSaturday &&
                   OnFriday == o.OnFriday && StartDate == o.StartDate;
        }

        /// <summary>
        /// Multiply-and-XOR over the same fields as Equals. Unchecked lets the multiplication by
        /// 397 wrap instead of throwing on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = InstallHour;
                result = (result * 397) ^ InstallMinute;
                result = (result * 397) ^ OnSunday.GetHashCode();
                result = (result * 397) ^ OnMonday.GetHashCode();
                result = (result * 397) ^ OnTuesday.GetHashCode();
                result = (result * 397) ^ OnWednesday.GetHashCode();
                result = (result * 397) ^ OnThursday.GetHashCode();
                result = (result * 397) ^ OnFriday.GetHashCode();
                result = (result * 397) ^ OnSaturday.GetHashCode();
                result = (result * 397) ^ StartDate.GetHashCode();
                return result;
            }
        }
    }
}
