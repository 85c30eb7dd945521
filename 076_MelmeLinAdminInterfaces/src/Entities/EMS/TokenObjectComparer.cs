using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// Compares tokens by ExternalId when both have one, otherwise by Id.
    /// </summary>
    public class TokenObjectComparer : IEqualityComparer<TokenObject>
    {
        #region IEqualityComparer<TokenObject> Members

        /// <summary>
        /// Neither argument may be null, because both are dereferenced without a check.
        /// </summary>
        public bool Equals(TokenObject x, TokenObject y)
        {
            // ExternalId is compared without regard to case. If either token lacks an ExternalId,
            // both are compared by Id.
            if (!String.IsNullOrEmpty(x.ExternalId) && !String.IsNullOrEmpty(y.ExternalId))
                return x.ExternalId.Equals(y.ExternalId, StringComparison.InvariantCultureIgnoreCase);
            else
                return x.Id == y.Id;
        }

        /// <summary>
        /// A token with an ExternalId equals one without it that has the same Id, and tokens with
        /// the same ExternalId are equal whatever their Ids, so no field hashes alike for every
        /// equal pair: all tokens share one hash code and Equals tells them apart.
        /// </summary>
        public int GetHashCode(TokenObject obj)
        {
            return 0;
        }

        #endregion
    }
}
