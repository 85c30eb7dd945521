/*
 * Stores the authentication mode, window sizes, password interval, sync start time and backward
 * and forward search counts for one OtpCounter, keyed by OtpCounterId, with a navigation property
 * back to it.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class OtpCounterPreferencesEntity 
    {

        #region Properties

        public int OtpCounterId
        {
            get;
            set;
        }

        public int AuthenticationModeId
        {
            get;
            set;
        }

        public int AuthenticationWindow
        {
            get;
            set;
        }

        public int SynchronizationWindow
        {
            get;
            set;
        }

        public int PasswordInterval
        {
            get;
            set;
        }

        /// <summary>
        /// SyncStartTime is a long, unlike the int settings, so it can hold values beyond the int
        /// range.
        /// </summary>
        public long SyncStartTime
        {
            get;
            set;
        }

        public int BackwardSearchCount
        {
            get;
            set;
        }

        public int ForwardSearchCount
        {
            get;
            set;
        }

        #endregion


        #region Navigation Properties

        public virtual OtpCounterEntity OtpCounter
        {
            get;
            set;

        }

		#endregion
    }
}
