/*
 * Holds one configuration key/value entry for a component, optionally tied to an application, and
 * can produce a plain copy of itself through Wrap.
 */
using System;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ComponentConfigurationEntity : IWrapping<ComponentConfigurationEntity>
    {
        public int Id { get; set; }
        public string Instance { get; set; }
        public Guid? ApplicationId { get; set; }
        public string ComponentName { get; set; }
        public string Description { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public bool IsMandatory { get; set; }

        public virtual Application Application { get; set; }

        #region IWrapping<ComponentConfigurationEntity> Members

        /// <summary>
        /// Set only on copies made by Wrap; it marks an object as already wrapped.
        /// </summary>
        protected bool m_Wrapped = false;

        /// <summary>
        /// Copies the scalar properties, including ApplicationId, but not the Application
        /// navigation property; wrapping a copy again returns that same copy rather than a new one.
        /// </summary>
        public ComponentConfigurationEntity Wrap()
        {
            if (m_Wrapped)
                return this;

            return new ComponentConfigurationEntity 
            {
                m_Wrapped   = true,
                ComponentName = this.ComponentName,
                ApplicationId = this.ApplicationId,
                Description = this.Description,
                Id          = this.Id,
                Instance    = this.Instance,
                IsMandatory = this.IsMandatory,
                Key         = this.Key,
                Value       = this.Value,
            };
        }

        #endregion
    }
}
