/*
 * Holds a named print template body with a description and audit dates, tied by
 * PrintTemplateTypeId and a navigation property to its PrintTemplateType. Unlike several other
 * audited entities here, it has no Version property.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class PrintTemplate : IAuditableEntity
    {
        public Int32 Id
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        /// <summary>
        /// Body is raw bytes; nothing here checks or parses it.
        /// </summary>
        public Byte[] Body
        {
            get;
            set;
        }

        public Int32 PrintTemplateTypeId
        {
            get;
            set;
        }

        public DateTime? CreatedDate
        {
            get; 
            set;
        }
        public DateTime? ModifiedDate
        {
            get;
            set;
        }

        public DateTime? DeletedDate
        {
            get; 
            set;
        }

        public String Description
        {
            get;
            set;
        }

        #region Navigation Properties

        public virtual PrintTemplateType PrintTemplateType
        {
            get;
            set;
        }

        #endregion

    }
}
