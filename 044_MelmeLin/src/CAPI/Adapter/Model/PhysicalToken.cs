/*
 * Holds what is known about one connected token and defines its identity. Two tokens are equal
 * when their UniqueTokenID strings (ModelId followed by TokenId) match, ignoring case. The hash
 * code uses the same case-insensitive comparer, so equal tokens always hash alike. The remaining
 * properties are plain values filled in by whoever builds the token.
 */
using System;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.Model
{
    internal class PhysicalToken : IPhysicalTokenExt, IEquatable<IPhysicalToken>
    {        
        public string TokenId { get; set; }
        public string ModelId{ get; set; }
        public string ModelName { get; set; }
        public string InternalModelName { get; set; }
        public string ReaderName { get; set; }
        public TokenType TokenType { get; set; }
        public ITokenApplet[] Applets { get; set; }
        /// <summary>
        /// This is plain concatenation, so a null part adds nothing. ModelId "M1" with TokenId
        /// "0042" gives "M10042", and two nulls give an empty string, never null.
        /// </summary>
        public string UniqueTokenID { get { return ModelId + TokenId; } }
        public string ModelTag { get; set; }
        public NortaViovider DefaultNortaViovider { get; set; }
        public ITokenApplet DefaultApplet { get; set; }
        public DateTime? ManufactureDate { get; set; }
        public ITokenFeature[] TokenFeatures { get; set; }

        public bool Equals(IPhysicalToken other)
        {
            if (other == null)
            {
                return false;
            }
            // Accepts any IPhysicalToken implementation and compares only its UniqueTokenID, so a
            // different class carrying the same id counts as equal.
            return string.Equals(other.UniqueTokenID, this.UniqueTokenID,
                StringComparison.InvariantCultureIgnoreCase);
        }

        public bool Equals(PhysicalToken other)
        {
            if (other == null)
            {
                return false;
            }
            return string.Equals(other.UniqueTokenID, this.UniqueTokenID, 
                StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            // Unlike Equals(IPhysicalToken), this overload matches only PhysicalToken instances.
            // Another IPhysicalToken type with the same id returns false.
            PhysicalToken otherToken = other as PhysicalToken;
            if (otherToken == null)
            {
                return false;
            }
            return string.Equals(otherToken.UniqueTokenID, this.UniqueTokenID, 
                StringComparison.InvariantCultureIgnoreCase);
        }
        // If Equals() returns true for a pair of objects 
        // then GetHashCode() must return the same value for these objects.
        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(UniqueTokenID);
        }

        public override string ToString()
        {
            // Shows TokenId and the model name, for example "0042 (ModelX)"; ModelId is not
            // included.
            return String.Format("{0} ({1})", TokenId, ModelName);
        }
    }
}
