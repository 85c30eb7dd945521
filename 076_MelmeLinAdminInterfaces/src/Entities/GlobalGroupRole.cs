/*
 * Pairs a GlobalGroupId with a RoleId and exposes the linked GlobalGroup as a virtual navigation
 * property.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class GlobalGroupRole
    {
        public int GlobalGroupId
        {
            get;
            set;
        }

        public int RoleId
        {
            get;
            set;
        }
        
        public virtual GlobalGroup GlobalGroup
        {
            get;
            set;
        }

    }
}
