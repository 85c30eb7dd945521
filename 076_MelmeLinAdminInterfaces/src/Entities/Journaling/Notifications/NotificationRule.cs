/*
 * A notification rule groups rule items and transport settings under one target. Wrap produces a
 * detached copy that wraps each child through its own Wrap. SortParameters supplies shared sort
 * metadata that is built once, on first access.
 */
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Interfaces;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    public class NotificationRule : IWrapping<NotificationRule>
    {
        protected bool m_Wrapped;

        static object _staticLock = new object();

        static SortPropertyInfo[] _sortParameters;

        #region Properties
        
        /// <summary>
        /// Both collections start as empty HashSets, so a freshly constructed rule has no null
        /// collections. A null assigned later through the setters is handled by the null checks in
        /// Wrap.
        /// </summary>
        public NotificationRule()
        {
            NotificationRuleItems = new HashSet<NotificationRuleItem>();
            NotificationTransportSettings = new HashSet<NotificationTransportSettings>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public int NotificationTargetId { get; set; }
        public virtual ICollection<NotificationRuleItem> NotificationRuleItems { get; set; }
        public virtual ICollection<NotificationTransportSettings> NotificationTransportSettings { get; set; }

        #region Helpers

        public NotificationTarget NotificationTarget
        {
            get
            {
                return (NotificationTarget)NotificationTargetId;
            }
            set
            {
                NotificationTargetId = (int)value;
            }
        }

        
        #endregion
        #region SortParameters

        /// <summary>
        /// The array is built lazily under a static lock, so only one thread creates it. Every
        /// caller then gets the same shared array, which sorts by Name by default.
        /// </summary>
        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        _sortParameters = new SortPropertyInfo[] { 
						        new SortPropertyInfo("Name", "Name", Messages.I_EAP_COMMON_NAME, typeof(string)) { VisibleIndex = 1, DefaultSort = true}
					};
                    }
                }

                return _sortParameters;
            }
        }

        #endregion

        #endregion

        #region IWrapping

        /// <summary>
        /// An instance that is already wrapped returns itself, so wrapping it again yields the same
        /// object and creates no new copy.
        /// </summary>
        public NotificationRule Wrap()
        {
            if (m_Wrapped)
                return this;

            var w = new NotificationRule()
            {
                m_Wrapped = true,

                Id = Id,
                Name = Name,
                Description = Description,
                NotificationTargetId = NotificationTargetId
            };
            if(NotificationRuleItems!=null)
                w.NotificationRuleItems = NotificationRuleItems.Select(i => i.Wrap()).ToArray();
            if(NotificationTransportSettings!=null)
                w.NotificationTransportSettings = NotificationTransportSettings.Select(i => i.Wrap()).ToArray();

            return w;
        }

        #endregion

    }
}
