/*
 * Entity for a maintenance operation with its code, name, description and an XML parameters
 * pattern stored as text. It converts itself into the MaintenanceOperation domain object.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class MaintenanceOperationEntity : ILinqInheritor<MaintenanceOperation>
    {
        /// <summary>
        /// Copies the scalar values and parses ParametersPattern into an XElement, keeping null as
        /// null. Text that is not well-formed XML makes XElement.Parse throw. The
        /// MaintenancePlanItems collection is not carried over.
        /// </summary>
        public MaintenanceOperation ToLinqImpl()
        {
            return new MaintenanceOperation
            {
                Id = Id,
                Description = Description,
                Name = Name,
                Code = Code,
                ParametersPattern = ParametersPattern != null ? XElement.Parse(ParametersPattern) : null
            };
        }

        public MaintenanceOperationEntity()
        {
            // Starts with an empty set, so the collection is non-null on new instances.
            MaintenancePlanItems = new HashSet<MaintenancePlanItemEntity>();
        }

        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ParametersPattern { get; set; }

        public virtual ICollection<MaintenancePlanItemEntity> MaintenancePlanItems { get; set; }
    }
}
