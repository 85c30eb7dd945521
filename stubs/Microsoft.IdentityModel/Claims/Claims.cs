// Stand-in for the WIF 3.5 claims model (Microsoft.IdentityModel.Claims): a claim, the claim
// list of an identity and the identity itself, with the members the MelmeLin code calls.
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace Microsoft.IdentityModel.Claims
{
    public class Claim
    {
        public Claim(string claimType, string value)
            : this(claimType, value, ClaimValueTypes.String)
        {
        }

        public Claim(string claimType, string value, string valueType)
        {
            if (claimType == null)
                throw new ArgumentNullException("claimType");
            ClaimType = claimType;
            Value = value ?? string.Empty;
            ValueType = valueType ?? ClaimValueTypes.String;
        }

        public string ClaimType { get; private set; }

        public string Value { get; private set; }

        public string ValueType { get; private set; }
    }

    public static class ClaimTypes
    {
        public const string Name = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name";
    }

    public static class ClaimValueTypes
    {
        public const string String = "http://www.w3.org/2001/XMLSchema#string";
    }

    /// <summary>The claims of one identity.</summary>
    public class ClaimCollection : List<Claim>
    {
    }

    public interface IClaimsIdentity : IIdentity
    {
        ClaimCollection Claims { get; }
    }

    /// <summary>
    /// An identity described by claims; its name is the value of the first Name claim.
    /// </summary>
    public class ClaimsIdentity : IClaimsIdentity
    {
        private readonly ClaimCollection m_Claims = new ClaimCollection();
        private readonly string m_AuthenticationType;

        public ClaimsIdentity()
        {
        }

        public ClaimsIdentity(IEnumerable<Claim> claims, string authenticationType)
        {
            if (claims != null)
                m_Claims.AddRange(claims);
            m_AuthenticationType = authenticationType;
        }

        /// <summary>
        /// Copies the claims of a claims identity; any other identity gives one Name claim.
        /// </summary>
        public ClaimsIdentity(IIdentity identity)
        {
            if (identity == null)
                return;
            m_AuthenticationType = identity.AuthenticationType;
            var claimsIdentity = identity as IClaimsIdentity;
            if (claimsIdentity != null)
                m_Claims.AddRange(claimsIdentity.Claims);
            else if (!string.IsNullOrEmpty(identity.Name))
                m_Claims.Add(new Claim(ClaimTypes.Name, identity.Name));
        }

        public ClaimCollection Claims
        {
            get { return m_Claims; }
        }

        public string AuthenticationType
        {
            get { return m_AuthenticationType; }
        }

        public bool IsAuthenticated
        {
            get { return !string.IsNullOrEmpty(m_AuthenticationType); }
        }

        public string Name
        {
            get
            {
                Claim name = m_Claims.Find(c => c.ClaimType == ClaimTypes.Name);
                return name == null ? null : name.Value;
            }
        }
    }
}
