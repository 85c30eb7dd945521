/*
 * Describes an OtpToken: serial number, model, manufacture date, owner details, encrypted PIN,
 * enabled flag, disable reason, dates, and the counters that belong to it.
 */
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class OtpTokenEntity 
    {
        /// <summary>
        /// OtpCounters starts as an empty set, so counters can be added to a new token without a
        /// null check.
        /// </summary>
        public OtpTokenEntity()
        {
            OtpCounters = new HashSet<OtpCounterEntity>();
        }

        #region Properties

        public int Id
        {
            get;
            set;

        }

        public string ExternalId
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get;
            set;
        }

        public string TokenModel
        {
            get;
            set;

        }

        public System.DateTime? ManufactureDate
        {
            get;
            set;
        }

        public string UserDomain
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string UserEmail
        {
            get;
            set;
        }

        public byte[] OtpPin_Encrypted
        {
            get;
            set;
        }

        /// <summary>
        /// Enabled and DisableReason are separate properties. DisableReason is nullable, and
        /// nothing here keeps it in step with Enabled.
        /// </summary>
        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// CreatedDate is required, while ModifiedDate and ManufactureDate are optional.
        /// </summary>
        public System.DateTime CreatedDate
        {
            get;
            set;
        }

        public System.DateTime? ModifiedDate
        {
            get;
            set;
        }

        public int? DisableReason
        {
            get;
            set;
        }

        public string FQDN
        {
            get;
            set;
        }

        public string UPN
        {
            get;
            set;
        }

        #endregion


        #region Navigation Properties

        public virtual ICollection<OtpCounterEntity> OtpCounters
        {
            get;
            set;

        }

		#endregion
    }
}
