/*
 * Provides one AuditContext subclass per event category. Each constructor only presets the
 * inherited Category field from EventCategoriesMap, so callers choose the category by choosing the
 * type. The public field can still be overwritten afterwards.
 */
using MelmeLin.Common;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// Base field initializers run before these constructors, so EventType is already Info when
    /// Category is set.
    /// </summary>
    public class AuditContextBusinessLogic : AuditContext
    {
        public AuditContextBusinessLogic()
        {
            Category = EventCategoriesMap.BUSINESS_LOGIC;
        }
    }

    public class AuditContextProfile : AuditContext
    {
        public AuditContextProfile()
        {
            Category = EventCategoriesMap.PROFILE;
        }
    }

    public class AuditContextAccountSystem : AuditContext
    {
        public AuditContextAccountSystem()
        {
            Category = EventCategoriesMap.ACCOUNTSYSTEM;
        }
    }

    public class AuditContextMaintenance : AuditContext
    {
        public AuditContextMaintenance()
        {
            Category = EventCategoriesMap.MAINTENANCE;
        }
    }

    public class AuditContextToken : AuditContext
    {
        public AuditContextToken()
        {
            Category = EventCategoriesMap.TOKEN;
        }
    }

    public class AuditContextCardReader : AuditContext
    {
        public AuditContextCardReader()
        {
            Category = EventCategoriesMap.CARD_READER;
        }
    }

    public class AuditContextLicense : AuditContext
    {
        public AuditContextLicense()
        {
            Category = EventCategoriesMap.LICENSING;
        }
    }
}
