/*
 * Entity for the outcome of one plan run, holding start and end times, result code, error counts,
 * report text and host. It links to the plan, the application and an event category.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class MaintenancePlanResultEntity
    {
        public int Id { get; set; }

        public int MaintenancePlanId { get; set; }

        public Guid MaintenancePlanGuid { get; set; }

        public Guid ProcessGuid { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int RunResult { get; set; }

        public int ErrorCount { get; set; }

        public int FatalErrorCount { get; set; }

        public string Report { get; set; }

        public Guid? ApplicationId { get; set; }

        /// <summary>
        /// The category is held both as this code string and as the EventCategory navigation.
        /// </summary>
        public string EventCategoryCode { get; set; }

        public string Hostname { get; set; }

        public virtual ApplicationEntity Application { get; set; }

        /// <summary>
        /// A navigation property only; the class has no code that reads it.
        /// </summary>
        public virtual EventCategoryEntity EventCategory { get; set; }

        public virtual MaintenancePlanEntity MaintenancePlan { get; set; }
    }
}
