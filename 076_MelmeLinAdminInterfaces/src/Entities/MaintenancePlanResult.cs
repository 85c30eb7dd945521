/*
 * Records one run of a maintenance plan: plan and process ids, start and end times, run state,
 * error counts, report text, and the host, application and event category it belongs to. Wrap
 * builds a copy whose linked Application and EventCategory are themselves wrapped. EventType turns
 * the run state and the fatal error count into an error, warning or info level. SortParameters
 * names StartDate as the default sort key.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MaintenancePlanResult : IWrapping<MaintenancePlanResult>
    {
        /// <summary>
        /// Marks an instance as already wrapped. Wrap returns such an instance unchanged instead of
        /// copying it.
        /// </summary>
        protected bool m_Wrapped = false;
        public int Id
        {
            get;
            set;
        }

        public int MaintenancePlanId
        {
            get;
            set;
        }

        public System.Guid MaintenancePlanGuid
        {
            get;
            set;
        }

        public System.Guid ProcessGuid
        {
            get;
            set;
        }

        public System.DateTime StartDate
        {
            get;
            set;
        }

        public System.DateTime EndDate
        {
            get;
            set;
        }

        public int RunResult
        {
            get;
            set;
        }

        public int ErrorCount
        {
            get;
            set;
        }

        public int FatalErrorCount
        {
            get;
            set;
        }

        public string Report
        {
            get;
            set;
        }

        public Guid? ApplicationId
        {
            get;
            set;
        }

        public string EventCategoryCode
        {
            get;
            set;
        }

        public string Hostname
        {
            get;
            set;
        }

        #region Navigation Properties

        [DataMember]
        public string MaintenancePlanName
        {
            get;
            set;
        }

        public virtual EventCategory EventCategory
        {
            get;
            set;
        }

        public virtual Application Application
        {
            get;
            set;
        }

        #endregion

        public MaintenancePlanResult()
        {


        }

        /// <summary>
        /// Passing true builds an instance that Wrap hands back as is, without copying. Passing
        /// false gives the same state as the parameterless constructor.
        /// </summary>
        public MaintenancePlanResult(bool wrapped)
              
        {
            m_Wrapped = wrapped;
        }

        public MaintenancePlanResult Wrap()
        {
            if (m_Wrapped)
                return this;
            // Copies every scalar property, MaintenancePlanName included, into a new instance
            // marked as wrapped. The navigation properties are filled in only by the null checks
            // below.
            var mmp = new MaintenancePlanResult
                          {
                              m_Wrapped = true,
                              Id = Id,
                              MaintenancePlanId = MaintenancePlanId,
                              MaintenancePlanGuid = MaintenancePlanGuid,
                              ProcessGuid = ProcessGuid,
                              StartDate = StartDate,
                              EndDate = EndDate,
                              RunResult = RunResult,
                              ErrorCount = ErrorCount,
                              FatalErrorCount = FatalErrorCount,
                              Report = Report,
                              ApplicationId = ApplicationId,
                              EventCategoryCode = EventCategoryCode,
                              Hostname = Hostname,
                              MaintenancePlanName = MaintenancePlanName,
                          };
            // Related objects are wrapped rather than assigned, so the copy does not point at the
            // source's Application or EventCategory. A missing link stays null. An EventCategory
            // that is already wrapped comes back as the same object.
            if (Application !=null)
                mmp.Application = Application.Wrap();
            if (EventCategory != null)
                mmp.EventCategory = EventCategory.Wrap();
            return mmp;
        }

        public EventType EventType
        {
            // ErrorCount plays no part here. A run with ErrorCount 5, no fatal errors and
            // RunResult Finished still reports Info.
            get
            {
                // Any fatal error outranks RunResult, so a run with one fatal error counts as an
                // error even when it is marked Finished.
                if (FatalErrorCount > 0 || RunResult == (int)MaintenancePlanStateMask.Failed)
                    return EventType.Error;
                // RunResult holds the run's end state. A cancelled or unknown one is reported as a
                // warning, so Info is left for a finished run and any other value.
                if (RunResult == (int)MaintenancePlanStateMask.Canceled || RunResult == (int)MaintenancePlanStateMask.Unknown)
                    return EventType.Warning;
                return EventType.Info;
            }
        }

        /// <summary>
        /// StartDate is the only sort column listed, and it is the default. Unlike GlobalGroup's
        /// list, no VisibleIndex is set.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new[] { 
            new SortPropertyInfo("StartDate", Messages.I_EAP_MP_PLAN_RUN_TIME) {DefaultSort = true} };

    }
}
