/*
 * Stores one messaging token's authentication mode, TTL and retry settings, keyed by
 * MessagingTokenId, and converts them into MessagingTokenPreferences.
 */
using MelmeLin.Admin.Interfaces.JAS;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MessagingTokenPreferencesEntity
    {
        /// <summary>
        /// AuthenticationModeId is cast straight to AuthenticationMode, so an id with no matching
        /// member still converts, to an unnamed enum value, instead of failing. The TTL and retry
        /// values are copied unchanged, and MessagingToken is not carried over.
        /// </summary>
        public MessagingTokenPreferences FromEntity()
        {
            return new MessagingTokenPreferences
            {
                AuthenticationMode = (AuthenticationMode)AuthenticationModeId,
                TtlSec = TTLSec,
                RetryDelayMsec = RetryDelayMsec,
                RetryCount = RetryCount,

            };
        }

        #region Properties

        public int MessagingTokenId
        {
            get;
            set;
        }

        public int AuthenticationModeId
        {
            get;
            set;
        }

        public int TTLSec
        {
            get;
            set;
        }

        public int RetryDelayMsec
        {
            get;
            set;
        }

        public int RetryCount
        {
            get;
            set;
        }

        #endregion


        #region Navigation Properties

        public virtual MessagingTokenEntity MessagingToken
        {
            get;
            set;
        }

        #endregion
    }
}
