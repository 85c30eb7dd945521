/*
 * Models one parent account system and its child account systems, and checks whether any of them
 * matches a set of account system ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Accounts
{
    [DataContract]
    public class AccountSystemBinding
    {
        [DataMember]
        public AccountSystemReference ParentAccountSystem { get; set; }

        [DataMember]
        public List<AccountSystemReference> ChildAccountSystem { get; set; }

        public override string ToString()
        {
            return ParentAccountSystem.ToString();
        }

        /// <summary>
        /// Tries the parent first, then joins the ids with the children. For example, ids {3,7}
        /// with parent 5 and children 7 and 9 give true through 7. An empty id array gives false.
        /// </summary>
        public bool HasIntersection(int[] accountSystemIds)
        {
            if(accountSystemIds.Contains(ParentAccountSystem.AccountSystemId))
            {
                return true;
            }
            return accountSystemIds.Join(ChildAccountSystem, n => n, c => c.AccountSystemId, (n, c) => n).Any();
        }
    }
}
