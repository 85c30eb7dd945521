/*
 * A notification template that holds a message body for one transport type. Wrap gives a detached
 * copy. SortParameters lazily builds shared sort metadata for the Name and TransportTypeId
 * columns.
 */
using System.Collections.Generic;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Interfaces;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    public class NotificationTemplate: IWrapping<NotificationTemplate>
    {
	    protected bool m_Wrapped;
        
        static object _staticLock = new object();

		static SortPropertyInfo[] _sortParameters;
		
        
		#region Properties
        /// <summary>
        /// NotificationTransportSettings starts as an empty HashSet, so this collection is not null
        /// on a new template.
        /// </summary>
        public NotificationTemplate()
        {
            NotificationTransportSettings = new HashSet<NotificationTransportSettings>();
        }

        public int Id { get; set; }
        public string Body { get; set; }
        public int TransportTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public virtual ICollection<NotificationTransportSettings> NotificationTransportSettings { get; set; }
        #region Helpers
        /// <summary>
        /// Only scalar fields are copied, so the copy's NotificationTransportSettings is the empty
        /// set from its constructor. An instance that is already wrapped returns itself.
        /// </summary>
        public  NotificationTemplate Wrap()
        {
            if (m_Wrapped)
                return this;
            var wrapped = new NotificationTemplate()
            {
                m_Wrapped = true,
                Id = Id,
                Name = Name,
                Description = Description,
                Body = Body,
                TransportTypeId = TransportTypeId
            };

            return wrapped;
        }

        /// <summary>
        /// Casts TransportTypeId with no range check, so any stored integer maps to a
        /// NotificationTransport value, and the setter writes the integer back.
        /// </summary>
        public NotificationTransport NotificationTransport
        {
            get
            {
                return (NotificationTransport)TransportTypeId;
            }
            set
            {
                TransportTypeId = (int)value;
            }
        }
        #endregion
        #region SortParameters

        /// <summary>
        /// The array is created once under a static lock and then shared by all callers. Name is
        /// the default sort at visible index 1, and TransportTypeId sorts as an int at visible
        /// index 2.
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        _sortParameters = new SortPropertyInfo[]{
						        new SortPropertyInfo("Name", "Name", Messages.I_EAP_COMMON_NAME, typeof(string)) { VisibleIndex = 1, DefaultSort = true},
                                new SortPropertyInfo("TransportTypeId", "TransportTypeId", Messages.I_EAP_COMMON_NOTIFICATION_TRANSPORT,typeof(int)) { VisibleIndex = 2}
					};
                    }
                }

                return _sortParameters;
            }
        }

        #endregion

		#endregion
	}
}
