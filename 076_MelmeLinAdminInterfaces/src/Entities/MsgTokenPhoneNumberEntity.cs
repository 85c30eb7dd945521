/*
 * Holds one phone number for a messaging token, keyed by its own Id and by MessagingTokenId, with
 * a navigation property back to the token. FromEntity reads only PhoneNumber.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MsgTokenPhoneNumberEntity 
    {

        #region Properties

        public int Id
        {
            get;
            set;

        }

        public int MessagingTokenId
        {
            get;
            set;
        }

        public string PhoneNumber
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
