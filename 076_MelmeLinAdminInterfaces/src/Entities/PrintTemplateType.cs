/*
 * Names a kind of print template by Name and Code, with a description and audit dates, and lists
 * the templates of that kind.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class PrintTemplateType : IAuditableEntity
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

        public String Code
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

        public virtual ICollection<PrintTemplate> PrintTemplates
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Starting PrintTemplates as an empty set lets templates be added to a new type without a
        /// null check.
        /// </summary>
        public PrintTemplateType()
        {
            PrintTemplates = new HashSet<PrintTemplate>();
        }
    }
}
