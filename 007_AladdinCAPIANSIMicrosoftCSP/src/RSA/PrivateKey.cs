/*
 * Exposes the eight RSA private key components, read lazily from a key held by the CSP layer. Each
 * getter checks its own cached field and, when that field is null, passes the key's handle to
 * GetPrivateValue, then returns the field. One fetch can therefore serve later getters if it sets
 * several fields at once.
 */
using Aladdin.Math;

using Aladdin.ASN1.ISO;

using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP.RSA
{
////////////////////////////////////////////////////////////////////////////
// Закрытый ключ RSA
////////////////////////////////////////////////////////////////////////////
public partial class PrivateKey : CAPI.CSP.PrivateKey, ANSI.RSA.IPrivateKey
{
	#region ANSI.RSA.IPrivateKey

	/// <summary>
	/// Each field stays null until a fetch through GetPrivateValue sets it, and null is what
	/// triggers that fetch.
	/// </summary>
	private BigInteger modulus;        // RSA modulus n
	private BigInteger publicExponent; // RSA public exponent e
	private BigInteger privateExponent;// RSA private exponent d
	private BigInteger prime1;         // p
	private BigInteger prime2;         // q
	private BigInteger exponent1;      // d mod (p-1)
	private BigInteger exponent2;      // d mod (q-1)
	private BigInteger coefficient;    // (inverse of q) mod p

    public virtual BigInteger Modulus
	{
		// Once the field is non-null, later reads skip the fetch. If the fetch leaves the field
		// null, the getter returns null and every later read fetches again.
		get { if (modulus == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return modulus; }
	}

	public virtual BigInteger PublicExponent
	{
		get { if (publicExponent == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return publicExponent; }
	} 

	public virtual BigInteger PrivateExponent
	{
		get { if (privateExponent == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return privateExponent; }
	}

	public virtual BigInteger Prime1
	{
		get { if (prime1 == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return prime1; }
	}

	public virtual BigInteger Prime2
	{
		get { if (prime2 == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return prime2; }
	}

	public virtual BigInteger Exponent1
	{
		get { if (exponent1 == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return exponent1; }
	}

	public virtual BigInteger Exponent2
	{
		get { if (exponent2 == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return exponent2; }
	}

	public virtual BigInteger Coefficient
	{
		get { if (coefficient == null) { KeyHandle hProvider = this.Handle; GetPrivateValue(hProvider); } return coefficient; }
	}

	#endregion ANSI.RSA.IPrivateKey

    ///////////////////////////////////////////////////////////////////////
    // Конструктор
    ///////////////////////////////////////////////////////////////////////
    public PrivateKey(CAPI.CSP.Container container, IKeyFactory keyFactory,
        KeyHandle hKeyPair, uint keyType) : base(container, keyFactory, hKeyPair, keyType) {}
    /// <summary>
    /// Like the container overload above, this passes its arguments to the base class unchanged.
    /// The getters later reach the key only through the inherited Handle.
    /// </summary>
    public PrivateKey(CAPI.CSP.Provider provider, IKeyFactory keyFactory,
        KeyHandle hKeyPair, uint keyType) : base(provider, keyFactory, hKeyPair, keyType) {}
}
}
