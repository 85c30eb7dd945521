/*
 * Wraps an existing claims identity and rejects it, with a plain Exception, unless it has at least
 * one claim and exactly one name claim. Both the copying constructor and FromClaimsIdentity
 * validate after the base class has copied the identity, while the parameterless constructor
 * checks nothing. Subclasses can call CheckClaimByName to also require a given value type for a
 * single claim and a value that parses as that type.
 */
using System;
using System.Linq;
using Microsoft.IdentityModel.Claims;

namespace MelmeLin.Common.ClaimsIdentity
{
    public class JmsClaimsIdentity : Microsoft.IdentityModel.Claims.ClaimsIdentity
    {
        public JmsClaimsIdentity(IClaimsIdentity identity)
            : base(identity)
        {
            // Runs after the base constructor has copied the identity, so a failure throws out of
            // the constructor and no instance is returned.
            ValidateIdentity(identity);
        }

        public JmsClaimsIdentity()
        {
        }

        public static JmsClaimsIdentity FromClaimsIdentity(IClaimsIdentity identity)
        {
            return new JmsClaimsIdentity(identity);
        }

        protected void ValidateIdentity(IClaimsIdentity identity)
        {
            SYRERIX.Common.Helpers.CheckNull(identity, "Identity");

            // An identity with zero claims is rejected here, before the name lookup, so it gets
            // its own message.
            if (!identity.Claims.Any())
            {
                throw new Exception("Identity is not correct. It doesnt have at least claim");
            }

            // With two arguments this binds to the private static overload, which requires exactly
            // one name claim; the claim it returns is discarded.
            CheckClaimByName(identity, ClaimTypes.Name);
        }

        protected void CheckClaimByName(IClaimsIdentity identity, string claimName, string claimValueType = null)
        {
            // C# prefers the overload that needs no default values, so this call reaches the
            // private method and does not recurse; a missing or duplicated claim throws before any
            // type check.
            Claim claim = CheckClaimByName(identity, claimName);

            // A null or empty type means only presence and uniqueness are enforced.
            if (string.IsNullOrEmpty(claimValueType))
            {
                return;
            }

            // Uses an exact, case-sensitive string comparison, so the claim's declared type must
            // equal the requested one before its value is parsed.
            if (claim.ValueType != claimValueType)
            {
                throw new Exception(string.Format("The ValueType of claim '{0}' should be '{1}' but '{2}'", claimName,
                    claimValueType, claim.ValueType));
            }

            // Each supported XML Schema type is checked by a parse attempt whose result is
            // discarded; for example, "42" passes the integer case, while "4.2" or "" throws.
            switch (claimValueType)
            {
                case "http://www.w3.org/2001/XMLSchema#integer":
                    int intValue;
                    if (!int.TryParse(claim.Value, out intValue))
                    {
                        throw new Exception(string.Format("Unable to parse value '{0}' to type '{1}' of claim '{2}'", claim.Value,
                    "http://www.w3.org/2001/XMLSchema#integer", claim.ClaimType));
                    }
                    break;
                case "http://www.w3.org/2001/XMLSchema#dateTime":
                    DateTime dateTimeValue;
                    if (!DateTime.TryParse(claim.Value, out dateTimeValue))
                    {
                        throw new Exception(string.Format("Unable to parse value '{0}' to type '{1}' of claim '{2}'", claim.Value,
                            "http://www.w3.org/2001/XMLSchema#dateTime", claim.ClaimType));
                    }
                    break;
                case "http://www.w3.org/2001/XMLSchema#boolean":
                    bool boolValue;
                    // bool.TryParse accepts only "true" or "false" in any letter case, so "1"
                    // throws.
                    if (!bool.TryParse(claim.Value, out boolValue))
                    {
                        throw new Exception(string.Format("Unable to parse value '{0}' to type '{1}' of claim '{2}'", claim.Value,
                            "http://www.w3.org/2001/XMLSchema#boolean", claim.ClaimType));
                    }
                    break;
                case "http://www.w3.org/2001/XMLSchema#string": break;
                // Any other type is rejected even though it already matched the claim's own value
                // type.
                default:
                    throw new Exception(string.Format("Claim type '{0}' is not supported", claimValueType));
            }
        }

        /// <summary>
        /// Returns the one claim whose type equals claimName exactly; zero matches and more than
        /// one match both throw.
        /// </summary>
        private static Claim CheckClaimByName(IClaimsIdentity identity, string claimName)
        {
            var claimsCollection = identity.Claims.FindAll(e => e.ClaimType == claimName);

            if (!claimsCollection.Any())
            {
                throw new Exception(string.Format("Identity is not correct. Claim '{0}' does not exist", claimName));
            }

            if (claimsCollection.Count > 1)
            {
                throw new Exception(string.Format("Identity is not correct. Claims collection contains more than one claim '{0}'", claimName));
            }

            return claimsCollection.First();
        }
    }
}
