/*
 * Describes an application that owns configurations, profiles, event logs and alerts. Every
 * collection is created empty in the constructor. ToLinqImpl maps the scalar fields onto a
 * Maintenance.Application object. AlwaysWrap always builds a new wrapped copy with only the scalar
 * fields. Wrap returns the instance itself when it is already a wrapped copy, and otherwise
 * delegates to AlwaysWrap. The log and alert entities call Wrap when they copy themselves.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Class of applications.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures"
        )]
    public class Application : ILinqInheritor<MelmeLin.Admin.Interfaces.Maintenance.Application>, IWrapping<Application>
    {
        /// <summary>
        /// Set only by AlwaysWrap and checked by Wrap.
        /// </summary>
        protected bool m_Wrapped;

        public Application()
        {
            ComponentConfigurations = new HashSet<ComponentConfigurationEntity>();
            MaintenancePlanResults = new HashSet<MaintenancePlanResult>();
            Profiles = new HashSet<Profile>();
            ProfileMetadatas = new HashSet<ProfileMetadata>();
            ClientEventLogs = new HashSet<ClientEventLog>();
            AdminEventLogs = new HashSet<AdminEventLog>();
            Alerts = new HashSet<Alert>();
        }

        public Guid Id { get; set; }


        public string FullName { get; set; }

        public string Title { get; set; }

        public string Version { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public DateTime? DeletedDate { get; set; }

        public virtual ICollection<ComponentConfigurationEntity> ComponentConfigurations { get; set; }

        public virtual ICollection<MaintenancePlanResult> MaintenancePlanResults { get; set; }

        public virtual ICollection<Profile> Profiles { get; set; }

        public virtual ICollection<ProfileMetadata> ProfileMetadatas { get; set; }

        /// <summary>
        /// Получить журнал событий с приложений, принадлежащих данной админке.
        /// На самом деле коллекция эта представляет собой уменьшенную версию
        /// базового списка журнала событий в Админке.
        /// </summary>
        public virtual ICollection<ClientEventLog> ClientEventLogs { get; set; }

        /// <summary>
        /// Получает журнал событий Админки.
        /// </summary>
        public virtual ICollection<AdminEventLog> AdminEventLogs { get; set; }

        public virtual ICollection<Alert> Alerts { get; set; }

        #region ILinqInheritor<MelmeLin.Admin.Interfaces.Maintenance.Application> Members

        /// <summary>
        /// Builds a new object on each call and copies no collections.
        /// </summary>
        public MelmeLin.Admin.Interfaces.Maintenance.Application ToLinqImpl()
        {
            return new MelmeLin.Admin.Interfaces.Maintenance.Application
                       {
                           Id = Id,
                           CreatedDate = CreatedDate,
                           ModifiedDate = ModifiedDate,
                           DeletedDate = DeletedDate,
                           Version = Version,
                           Title = Title,
                           FullName = FullName
                       };
        }

        #endregion

        /// <summary>
        /// Unlike Wrap, this copies even an instance that is already wrapped. The initializer runs
        /// the constructor, so the copy's collections are new empty sets, not copies or nulls.
        /// </summary>
        public Application AlwaysWrap()
        {
            return new Application
                       {
                           m_Wrapped = true,
                           Id = Id,
                           Title = Title,
                           FullName = FullName,
                           Version = Version,
                           CreatedDate = CreatedDate,
                           ModifiedDate = ModifiedDate,
                           DeletedDate = DeletedDate,
                       };
        }

        #region IWrapping<Application> Members

        public Application Wrap()
        {
            if (m_Wrapped) return this;
            // A wrapped instance is returned as is, so wrapping repeatedly does not create new
            // objects.
            return AlwaysWrap();
        }

        #endregion
    }
}
