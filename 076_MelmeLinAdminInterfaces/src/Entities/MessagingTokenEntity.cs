/*
 * Holds a messaging token's owner details, algorithm, counter settings, encrypted IV and PIN,
 * dates, phone numbers and optional preferences. FromEntity turns it into a MessagingToken, taking
 * the phone numbers from the related rows and the preferences from the preferences entity.
 */
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Admin.Interfaces.JAS;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MessagingTokenEntity
    {
        /// <summary>
        /// The returned token leaves out Id, IV_Encrypted, Pin_Encrypted, CounterIndex and
        /// CounterExternalId. Every other property is copied as it stands.
        /// </summary>
        public MessagingToken FromEntity()
        {
            // Preferences is null when no preferences entity is linked; otherwise it is built by
            // that entity's own FromEntity. PhoneNumbers takes only the PhoneNumber string of each
            // related row, in the order the collection enumerates them. With the constructor's
            // empty set this gives an empty array, while a null collection makes the query throw
            // ArgumentNullException.
            var token = new MessagingToken
            {
                ExternalId = ExternalId,
                SystemId = SystemId,
                UserDomain = UserDomain,
                UserName = UserName,
                UserEmail = UserEmail,
                Algorithm = Algorithm,
    
                CounterInitialValue = CounterInitialValue,
                Enabled = Enabled,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
                Preferences = MessagingTokenPreference != null? MessagingTokenPreference.FromEntity():null,
                FQDN = FQDN,
                UPN = UPN,
                PhoneNumbers = (from phe in MsgTokenPhoneNumbers
                                select phe.PhoneNumber).ToArray()

            };
            return token;
        }

        /// <summary>
        /// Starting MsgTokenPhoneNumbers as an empty set keeps FromEntity's phone number query
        /// working for a token with no numbers.
        /// </summary>
        public MessagingTokenEntity()
        {
            MsgTokenPhoneNumbers = new HashSet<MsgTokenPhoneNumberEntity>();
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

        public string SystemId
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

    	public string Algorithm
        {
            get;
            set;
        }

        public byte[] IV_Encrypted
        {
            get;
            set;
        }

        public long CounterInitialValue
        {
            get;
            set;
        }

        public bool Enabled
        {
            get;
            set;
        }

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

        public byte[] Pin_Encrypted
        {
            get;
            set;
        }
        
        public int? CounterIndex
        {
            get;
            set;
        }

        public string CounterExternalId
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

        public virtual ICollection<MsgTokenPhoneNumberEntity> MsgTokenPhoneNumbers
        {
            get;
            set;
        }

        public virtual MessagingTokenPreferencesEntity MessagingTokenPreference
        {
            get;
            set;
        }

		#endregion
    }
}
