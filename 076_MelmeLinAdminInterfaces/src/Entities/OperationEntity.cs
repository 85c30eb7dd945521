/*
 * Describes an operation by code, description, group name, group and operation order, and whether
 * it is global, along with the role links that use it. ToLinqImpl copies it into an Operation.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class OperationEntity : ILinqInheritor<Operation>
    {
        public int Id
        {
            get;
            set;
        }

        public string Code
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string GroupName
        {
            get;
            set;
        }

        public int GroupOrder
        {
            get;
            set;
        }

        /// <summary>
        /// OperationOrder is optional while GroupOrder is required, so an operation always has a
        /// group position but may lack its own.
        /// </summary>
        public int? OperationOrder
        {
            get;
            set;
        }

        public bool IsGlobal
        {
            get;
            set;
        }

        public virtual ICollection<RoleOperationEntity> RoleOperations
        {
            get;
            set;
        }

        /// <summary>
        /// An empty RoleOperations set lets role links be added to a new operation without a null
        /// check.
        /// </summary>
        public OperationEntity()
        {
            RoleOperations = new HashSet<RoleOperationEntity>();
        }

        /// <summary>
        /// All seven scalar values are copied, and OperationOrder stays null when unset.
        /// RoleOperations is not carried over.
        /// </summary>
        public Operation ToLinqImpl()
        {
            return new Operation
                       {
                           Id = Id,
                           Description = Description,
                           Code = Code,
                           IsGlobal = IsGlobal,
                           GroupName = GroupName,
                           GroupOrder = GroupOrder,
                           OperationOrder = OperationOrder
                       };
        }
    }
}
