/*
 * Groups the profiles, profile containers and applets that share one profile id, and the
 * constructor starts every collection as an empty HashSet.
 */
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class ProfileId
    {
        public ProfileId()
        {
            this.Profiles = new HashSet<Profile>();
            ProfileContainer = new HashSet<ProfileContainer>();
            Applets = new HashSet<Applet>();
            
        }

        public int Id { get; set; }


        public virtual ICollection<Profile> Profiles { get; set; }

        public virtual ICollection<ProfileContainer> ProfileContainer { get; set; }
        public virtual ICollection<Applet> Applets { get; set; }

    }
}
