/*
 * Describes an event category by code, name, description and dates, linked to the maintenance
 * results, logs and alerts filed under it. Wrap produces a detached copy of the scalar fields,
 * marked so that wrapping it again returns it unchanged.
 */
using System.Collections.Generic;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class EventCategory : IWrapping<EventCategory>
    {
        /// <summary>
        /// Within this class it is set only in Wrap's initializer. True marks an instance that is
        /// already a copy.
        /// </summary>
        protected bool m_Wrapped = false;
        public System.Guid Id
        {
        	get;
        	set;
        }

        public string Code
        {
        	get;
        	set;
        }

        public string Name
        {
        	get;
        	set;
        }

        public string Description
        {
        	get;
        	set;
        }

        public System.DateTime CreateDate
        {
        	get;
        	set;
        }

        public System.DateTime? LastUpdate
        {
        	get;
        	set;
        }

    	#region Navigation Properties

    	public virtual ICollection<MaintenancePlanResult> MaintenancePlanResults
    	{
    		get;
    		set;
    	}

    	public virtual ICollection<ClientEventLog> ClientEventLogs
    	{
    		get;
    		set;
    	}

    	public virtual ICollection<AdminEventLog> AdminEventLogs
    	{
    		get;
    		set;
    	}

    	public virtual ICollection<Alert> Alerts
    	{
    		get;
    		set;
    	}

    	public virtual ICollection<AuthEventLog> AuthEventLogs
    	{
    		get;
    		set;
    	}

    	#endregion

    	public EventCategory()
    	{
    		MaintenancePlanResults = new HashSet<MaintenancePlanResult>();
    		ClientEventLogs = new HashSet<ClientEventLog>();
    		AdminEventLogs = new HashSet<AdminEventLog>();
    		Alerts = new HashSet<Alert>();
    		AuthEventLogs = new HashSet<AuthEventLog>();
    	}

        public EventCategory Wrap()
        {
            if (m_Wrapped)
                return this;

            // The initializer runs after the constructor, so the copy's five collections are fresh
            // empty sets rather than the source's. The original's related logs, alerts and results
            // cannot be reached from the copy.
            return new EventCategory
                       {
                           m_Wrapped = true, 
                           Id = Id,
                           Code = Code,
                           Name= Name,
                           Description = Description,
                           CreateDate = CreateDate,
                           LastUpdate = LastUpdate,
                       };
        }
    }
}
