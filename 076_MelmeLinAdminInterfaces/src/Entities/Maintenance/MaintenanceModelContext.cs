/*
 * Entity Framework context over the maintenance tables, exposing one DbSet per maintenance entity
 * type. Code-first model building is blocked, so the mapping must come from the model metadata
 * that the connection string names. Callers can supply a connection string from configuration or
 * an open DbConnection, and can choose whether the context disposes that connection. The explicit
 * IMaintenanceModelContext members hand out a new NativeDbSet built over the matching DbSet on
 * each read and reject assignment.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using log4net;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    using MelmeLin.Admin.Interfaces.EntityFramework;
    public class MaintenanceModelContext : DbContextBase, IMaintenanceModelContext
    {
        #region Logger

        private static readonly ILog Logger = LogManager.GetLogger("DatabaseManager");

        #endregion

        #region Constructors

        /// <summary>
        /// The "name=" form makes Entity Framework read the connection string named
        /// MaintenanceModelContext from configuration. It throws if that entry is missing.
        /// </summary>
        public MaintenanceModelContext()
            : base("name=MaintenanceModelContext")
        {
        }

        #endregion

        #region Construct and Initialize

        /// <summary>
        /// Entity Framework calls this only when it would build the model from the classes.
        /// Throwing here forces the context to run with a connection string that carries the model
        /// metadata.
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            throw new System.Data.Entity.Infrastructure.UnintentionalCodeFirstException();
        }

        #endregion

        #region Properties

        public virtual DbSet<ApplicationEntity> Applications { get; set; }
        public virtual DbSet<EventCategoryEntity> EventCategories { get; set; }
        public virtual DbSet<MaintenanceOperationEntity> MaintenanceOperations { get; set; }
        public virtual DbSet<MaintenancePlanEntity> MaintenancePlans { get; set; }
        public virtual DbSet<MaintenancePlanItemEntity> MaintenancePlanItems { get; set; }
        public virtual DbSet<MaintenancePlanQueueEntity> MaintenancePlanQueues { get; set; }
        public virtual DbSet<MaintenancePlanResultEntity> MaintenancePlanResults { get; set; }

        #endregion

        #region Database Connection

        /// <summary>
        /// Passes true for context ownership, so disposing the context also disposes the given
        /// connection.
        /// </summary>
        public MaintenanceModelContext(DbConnection existingConnection)
            : base(existingConnection, true)
        {
        }

        /// <summary>
        /// Pass false for isOwnConnection to keep the connection usable after the context is
        /// disposed, for example when other contexts share it.
        /// </summary>
        public MaintenanceModelContext(DbConnection existingConnection, bool isOwnConnection)
            : base(existingConnection, isOwnConnection)
        {
        }


        #endregion

        #region ObjectContext

        /// <summary>
        /// Gives access to the underlying ObjectContext through IObjectContextAdapter, for
        /// operations DbContext does not expose.
        /// </summary>
        public System.Data.Entity.Core.Objects.ObjectContext ObjectContext
        {
            get
            {
                return ((System.Data.Entity.Infrastructure.IObjectContextAdapter)this).ObjectContext;
            }
        }

        #endregion

        #region IMaintenanceModelContext Members

        /// <summary>
        /// Each read builds a new NativeDbSet over the same Applications DbSet, so two reads return
        /// different wrapper objects over one set. The setter throws NotSupportedException, as do
        /// the setters of every interface member below.
        /// </summary>
        IDbSet<ApplicationEntity> IMaintenanceModelContext.Applications
        {
            get
            {
                return new NativeDbSet<ApplicationEntity>(Applications);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<EventCategoryEntity> IMaintenanceModelContext.EventCategories
        {
            get
            {
                return new NativeDbSet<EventCategoryEntity>(EventCategories);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<MaintenanceOperationEntity> IMaintenanceModelContext.MaintenanceOperations
        {
            get
            {
                return new NativeDbSet<MaintenanceOperationEntity>(MaintenanceOperations);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<MaintenancePlanEntity> IMaintenanceModelContext.MaintenancePlans
        {
            get
            {
                return new NativeDbSet<MaintenancePlanEntity>(MaintenancePlans);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<MaintenancePlanItemEntity> IMaintenanceModelContext.MaintenancePlanItems
        {
            get
            {
                return new NativeDbSet<MaintenancePlanItemEntity>(MaintenancePlanItems);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<MaintenancePlanQueueEntity> IMaintenanceModelContext.MaintenancePlanQueues
        {
            get
            {
                return new NativeDbSet<MaintenancePlanQueueEntity>(MaintenancePlanQueues);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<MaintenancePlanResultEntity> IMaintenanceModelContext.MaintenancePlanResults
        {
            get
            {
                return new NativeDbSet<MaintenancePlanResultEntity>(MaintenancePlanResults);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    }
}
