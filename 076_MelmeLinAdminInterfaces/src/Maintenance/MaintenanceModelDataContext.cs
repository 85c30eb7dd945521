/*
 * LINQ to SQL data context for the database named by the class attribute, giving queryable tables
 * of maintenance plans, plan items, queues, results, operations, applications and old event
 * categories. Constructors without a mapping argument share one static attribute-based mapping,
 * and each table property fetches its table from the context on access.
 */
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    /// <summary>
    /// Data context root class
    /// </summary>
    // ReSharper disable RedundantNameQualifier
    // ReSharper disable InconsistentNaming
    // ReSharper disable RedundantOverridenMember
    [Database(Name = "EAPDB")]
    public class MaintenanceModelDataContext : DataContext
    {
        /// <summary>
        /// Static, so every instance built without an explicit mapping reuses one attribute-based
        /// mapping instead of building its own.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// Takes its connection string from the application settings.
        /// </summary>
        public MaintenanceModelDataContext() :
            base(Settings.Default.EAPDBConnectionString, mappingSource)
        {
        }

        public MaintenanceModelDataContext(string connection) :
            base(connection, mappingSource)
        {
        }

        public MaintenanceModelDataContext(IDbConnection connection) :
            base(connection, mappingSource)
        {
        }

        /// <summary>
        /// The parameter hides the static field, so the caller's mapping is used.
        /// </summary>
        public MaintenanceModelDataContext(string connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
        }

        public MaintenanceModelDataContext(IDbConnection connection, MappingSource mappingSource) :
            base(connection, mappingSource)
        {
        }

        /// <summary>
        /// Queries and changes go through this context's connection and change tracking.
        /// </summary>
        public Table<MaintenancePlanItem> MaintenancePlanItems => GetTable<MaintenancePlanItem>();

        public Table<Application> Applications => GetTable<Application>();

        public Table<MaintenancePlanResult> MaintenancePlanResults => GetTable<MaintenancePlanResult>();

        public Table<EventCategoryOld> EventCategoryOlds => GetTable<EventCategoryOld>();

        public Table<MaintenanceOperation> MaintenanceOperations => GetTable<MaintenanceOperation>();

        public Table<MaintenancePlanQueue> MaintenancePlanQueues => GetTable<MaintenancePlanQueue>();

        public Table<MaintenancePlan> MaintenancePlans => GetTable<MaintenancePlan>();
    }
}
