/*
 * Identifies one account system entry by its account system id and primary key, with a description
 * kept beside them.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Accounts
{
    [DataContract]
    public class AccountSystemReference
    {
        [DataMember]
        public int AccountSystemId { get; set; }

        [DataMember]
        public int PrimaryKeyId { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Ids 12 and 40 give "12-40"; Description is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}", AccountSystemId, PrimaryKeyId);
        }
    }
}
