/*
 * Stores a license Body and LicenseKey under an Id and converts them into a License object.
 */
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Licensing;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class LicenseEntity : ILinqInheritor<License>
    {
        public int Id
        {
            get;
            set;
        }

        public byte[] Body
        {
            get;
            set;
        }

        public string LicenseKey
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new License on each call, assigning Id, Body and LicenseKey from this entity.
        /// </summary>
        public License ToLinqImpl()
        {
            return new License
                       {
                           Id = Id,
                           Body = Body,
                           LicenseKey = LicenseKey
                       };
        }
    }
}
