/*
 * Maps a group, given by GroupExternalId within the AccountSystem named by AccountSystemId, to a
 * RoleId. Virtual navigation properties lead to the AccountSystem and the RoleEntity.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class GroupRole  
    {
        public int Id
        {
            get;
            set;
        }

        public int AccountSystemId
        {
            get;
            set;
        }

        public string GroupExternalId
        {
            get;
            set;
        }

        public int RoleId
        {
            get;
            set;
        }

        public virtual AccountSystem AccountSystem
        {
            get;
            set;
        }

        public virtual RoleEntity Role
        {
            get;
            set;
        }

    }
}
