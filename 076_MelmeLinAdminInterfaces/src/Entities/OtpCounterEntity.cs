/*
 * Holds one counter row of an OtpToken: external id, slot, description, encrypted prefix and IV,
 * algorithm, and counter start value and index. Navigation properties lead to its token and its
 * preferences.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class OtpCounterEntity 
    {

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

        public int OtpTokenId
        {
            get;
            set;
        }

		public int SlotId
        {
            get;
            set;
        }
        
        public string Description
        {
            get;
            set;
        }

        public byte[] Prefix_Encrypted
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

        /// <summary>
        /// CounterIndex is nullable while CounterInitialValue is not, so a counter always has a
        /// CounterInitialValue, zero if never set, but may have no index.
        /// </summary>
        public int? CounterIndex
        {
            get;
            set;
        }
        #endregion


        #region Navigation Properties

        public virtual OtpCounterPreferencesEntity OtpCounterPreferences
        {
            get;
            set;

        }

        public virtual OtpTokenEntity OtpToken
        {
            get;
            set;

        }

		#endregion
    }
}
