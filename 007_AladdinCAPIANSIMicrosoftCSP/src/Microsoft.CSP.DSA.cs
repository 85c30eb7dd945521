/*
 * Adapts a Windows CryptoAPI DSS/DH provider to the library's algorithm interfaces. ProviderDSS
 * maps key-factory OIDs and AlgorithmIdentifier OIDs to key generators, hashes, HMACs, DSA signers
 * and verifiers, and wraps provider key handles as DSA or DH private keys. The DSA sign and verify
 * classes leave hashing and signing to the base CSP classes. They choose the CSP hash by OID and
 * convert between the CSP's reversed-byte r‖s signature blob and a DER-encoded DssSigValue.
 * SignData and VerifyData reuse the generic ANSI DSA data algorithms but build the CSP-backed
 * SignHash or VerifyHash from the provider they store.
 */
namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
using System;
using System.IO;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ANSI.X957;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Container = Aladdin.CAPI.CSP.Container;
///////////////////////////////////////////////////////////////////////////
// ProviderDSS
///////////////////////////////////////////////////////////////////////////
public class ProviderDSS : Microsoft.CSP.Provider
{

    #region Construction
    /// <summary>
    /// Opens the provider by type PROV.DSS_DH with a null name, which leaves the choice of CSP for
    /// that type to the base Provider.
    /// </summary>
    public ProviderDSS(IFactory factory) : base(factory, (uint)PROV.DSS_DH, null) 
    {
    }
    #endregion
    /// <summary>
    /// Builds a new array on each call listing the two key-factory OIDs this provider handles, the
    /// same two that CreateGenerator and GetPrivateKey test.
    /// </summary>
    public override string[] Keys { 
        get { 
            return new string[] 
                { 
                    "1.2.840.10040.4.1", 
                    "1.2.840.10046.2.1"
                }; 
  } 
    }

    #region IProvider override
    /// <summary>
    /// Returns a DSA or DH key-pair generator for the two supported key OIDs and null for any
    /// other, which callers must treat as unsupported.
    /// </summary>
    public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
    {
        if (keyFactory.Oid == "1.2.840.10040.4.1")
        {
            return new DSA.KeyPairGenerator(this, keyFactory);
        }
        if (keyFactory.Oid == "1.2.840.10046.2.1")
        {
            return new DH.KeyPairGenerator(this, keyFactory);    
        }
        return null;
    }
    /// <summary>
    /// Dispatches first on the requested interface type and then on the algorithm OID, and any
    /// unmatched combination falls through to null. Each CSP-backed hash is built on the context of
    /// the provider's Handle. Key agreement is handed to the software ANSI factory whatever the
    /// OID.
    /// </summary>
    public override IAlgorithm CreateAlgorithm(ASN1.ISO.AlgorithmIdentifier  parameters, Type type, params object[] context) 
    {
        string oid = parameters.Algorithm.Value;

        if (type == typeof(IHash))
        {
            if (oid == "1.2.840.113549.2.5")
            {
                ProviderHandle hContext = Handle;

                return new MD5(hContext.Context);
            }
            if (oid == "1.3.14.3.2.26")
            {
                ProviderHandle hContext = Handle;

                return new SHA1(hContext.Context);
            }
        }
        if (type == typeof(IMac)) 
        {
            if (oid == "1.3.6.1.5.5.8.1.1") 
            {
                ProviderHandle hContext = Handle;

                return new Aladdin.CAPI.HMAC(new MD5(hContext.Context));
            }
            if (oid == "1.3.6.1.5.5.8.1.2") 
            {
                ProviderHandle hContext = Handle;

                return new Aladdin.CAPI.HMAC(new SHA1(hContext.Context));
            }
            if (oid == "1.2.840.113549.2.7") 
            {
                ProviderHandle hContext = Handle;

                return new Aladdin.CAPI.HMAC(new SHA1(hContext.Context));
            }
        }

        if (type == typeof(ISignHash)) 
        {
            if (oid == "1.2.840.10040.4.1")
            {
                return new Microsoft.CSP.DSA.SignHash(this);
            }
        }
        if (type == typeof(IVerifyHash)) 
        {
            if (oid == "1.2.840.10040.4.1")
            {
                return new Microsoft.CSP.DSA.VerifyHash(this);
            }
        }

        if (type == typeof(ISignData)) 
        {
            // The signature OID is bound here to the same identifier that yields SHA1 in the hash
            // branch above, with explicit NULL parameters.
            if (oid == "1.2.840.10040.4.3")
            {
                return new Microsoft.CSP.DSA.SignData(this, new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
            }
        }
        if (type == typeof(IVerifyData)) 
        {
            if (oid == "1.2.840.10040.4.3")
            {
                return new Microsoft.CSP.DSA.VerifyData(this, new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
            }
        }

        if (type == typeof(IKeyAgreement)) 
        {
            return ANSI.Factory.Instance.CreateAlgorithm(parameters, type);
        }
        return null;
    }
    #endregion

    #region Private keys
    /// <summary>
    /// Wraps a CSP key handle as a DSA or DH private key. The container-bound constructor is used
    /// when a container is given; otherwise the key is tied to the provider itself. Other OIDs go
    /// to the base implementation.
    /// </summary>
    public override IPrivateKey GetPrivateKey(IKeyFactory keyFactory, 
        Container container, KeyHandle hKeyPair, uint keyType) 
    {
        if (keyFactory.Oid == "1.2.840.10040.4.1")
        {
            if (container != null)
            {
                return new DSA.PrivateKey(container, keyFactory, hKeyPair, keyType);
            }
            return new DSA.PrivateKey(this, keyFactory, hKeyPair, keyType);
        }
        if (keyFactory.Oid == "1.2.840.10046.2.1") 
        {
            if (container != null)
            {
                return new DH.PrivateKey(container, keyFactory, hKeyPair, keyType);
            }
            return new DH.PrivateKey(this, keyFactory, hKeyPair, keyType);
        }
        return base.GetPrivateKey(keyFactory, container, hKeyPair, keyType);
    }
    #endregion
}
///////////////////////////////////////////////////////////////////////////
// DSA.PrivateKey
///////////////////////////////////////////////////////////////////////////
namespace DSA
{
public partial class PrivateKey : Aladdin.CAPI.CSP.PrivateKey, ANSI.DSA.IPrivateKey
{
    #region Construction
    public PrivateKey (Container container, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
        : base(container, keyFactory, hKeyPair, keyType) 
    {
    }
    public PrivateKey (Aladdin.CAPI.CSP.Provider provider, IKeyFactory keyFactory, KeyHandle hKeyPair, uint keyType)
        : base(provider, keyFactory, hKeyPair, keyType) 
    {
    }
    #endregion
    #region IPrivateKey Members
    /// <summary>
    /// Returns the cached x when it is set. Otherwise it calls GetPrivateValue on the key handle
    /// and returns x as that call leaves it, so reads reach the CSP only while x is still null.
    /// </summary>
    public virtual BigInteger X
    {
        get 
        { 
            if (x != null) 
            {
                return x;
            }
            KeyHandle hKeyPair = Handle;
            GetPrivateValue(hKeyPair);
            return x;
        }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Cache behind X, null until set.
    /// </summary>
    BigInteger x;
    #endregion
}
///////////////////////////////////////////////////////////////////////////
// DSA.SignHash
///////////////////////////////////////////////////////////////////////////
public class SignHash : Aladdin.CAPI.CSP.SignHash
{
    public SignHash(Aladdin.CAPI.CSP.Provider provider) : base(provider)
    {
    }
    /// <summary>
    /// Tells the base CSP signer to use CryptoAPI's DSS signature algorithm ID.
    /// </summary>
    protected override uint AlgID
    {
        get { return (uint)CALG_ID.CALG_DSS_SIGN; } 
    }
    /// <summary>
    /// Maps the hash OID to a CSP hash algorithm ID. Only the MD5 and SHA-1 OIDs that
    /// ProviderDSS.CreateAlgorithm also uses are accepted; any other throws NotSupportedException.
    /// The hash is created with no key and no flags.
    /// </summary>
    protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
    {
        uint algId;

        string oid = hashAgorithm.Algorithm.Value;
        if (oid == "1.2.840.113549.2.5") algId = (uint)CALG_ID.CALG_MD5;
        else if (oid == "1.3.14.3.2.26") algId = (uint)CALG_ID.CALG_SHA;
        else throw new NotSupportedException();
        return hContext.CreateHash(algId, KeyHandle.Zero, 0);
    }
    /// <summary>
    /// Turns the CSP's raw signature into DER. The first qlen bytes are r and the rest are s, each
    /// stored least significant byte first, so both are reversed before being read as unsigned
    /// integers. qlen is Q's bit length divided by 8: a 160-bit Q gives 20, so a 40-byte blob
    /// splits into 20 bytes of r and 20 of s.
    /// </summary>
    protected override byte[] EncodeSignature(IKeyFactory keyFactory, byte[] signature)
    {
        int qlen    = ((ANSI.DSA.IParameters)keyFactory.Parameters).Q.BitLength/8;
        int rblobl  = signature.Length;
        // A blob no longer than qlen leaves no bytes for s, so it is rejected as invalid data.
        if (rblobl <= qlen) throw new InvalidDataException();
        int sblobl  = rblobl - qlen;

        byte[] r    = new byte[qlen];
        byte[] s    = new byte[sblobl];

        Array.Copy(signature, 0, r,  0, qlen);
        Array.Copy(signature, qlen, s,  0, sblobl);

        Array.Reverse(r);
        BigInteger rv = new BigInteger(1, r);

        Array.Reverse(s);
        BigInteger sv = new BigInteger(1, s);

        return new DssSigValue(new Aladdin.ASN1.Integer(rv), new Aladdin.ASN1.Integer(sv)).Encoded;
    }
}
///////////////////////////////////////////////////////////////////////////
// DSA.VerifyHash
///////////////////////////////////////////////////////////////////////////
public class VerifyHash : Aladdin.CAPI.CSP.VerifyHash
{
    public VerifyHash(Aladdin.CAPI.CSP.Provider provider) : base(provider)
    {
    }
    protected override uint AlgID
    {
        get { return (uint)CALG_ID.CALG_DSS_SIGN; } 
    }
    protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
    {
        uint algId;
        string oid = hashAgorithm.Algorithm.Value;
        if (oid == "1.2.840.113549.2.5") algId = (uint)CALG_ID.CALG_MD5;
        else if (oid == "1.3.14.3.2.26") algId = (uint)CALG_ID.CALG_SHA;
        else throw new NotSupportedException();
        return hContext.CreateHash(algId, KeyHandle.Zero, 0);
    }
    /// <summary>
    /// Reverses SignHash.EncodeSignature. It decodes the DER DssSigValue and rebuilds the CSP
    /// layout, with r reversed at offset 0 and s reversed at offset qlen. Bytes that are not
    /// written stay zero and pad each value on its most significant side. With qlen 20 and a
    /// 19-byte r, bytes 0–18 hold r, byte 19 is zero and s starts at byte 20.
    /// </summary>
    protected override byte[] DecodeSignature(IKeyFactory keyFactory, byte[] signature)
    {
        int qlen    = ((ANSI.DSA.IParameters)keyFactory.Parameters).Q.BitLength/8;
        DssSigValue value = new DssSigValue(Encodable.Decode(signature));

        BigInteger rv = value.R.Value;
        BigInteger sv = value.S.Value;

        byte[] rBytes = rv.ToByteArrayU();
        Array.Reverse(rBytes);

        byte[] sBytes = sv.ToByteArrayU();
        Array.Reverse(sBytes);

        // The blob is at least 2*qlen bytes and grows only when s is longer than qlen.
        byte[] blob = new byte[System.Math.Max(sBytes.Length, qlen) + qlen];

        Array.Copy(rBytes, 0, blob,  0, rBytes.Length);
        Array.Copy(sBytes, 0, blob, qlen, sBytes.Length);
        return blob;
    }
}
///////////////////////////////////////////////////////////////////////////
// SignData
///////////////////////////////////////////////////////////////////////////
public class SignData : ANSI.DSA.SignData
{
    /// <summary>
    /// Keeps the CSP provider so CreateSignAlgorithm can build a CSP-backed SignHash; the base
    /// class receives only the provider's factory and the hash identifier.
    /// </summary>
    public SignData(Aladdin.CAPI.CSP.Provider provider, AlgorithmIdentifier parameters) 
        : base(provider.Factory, parameters) 
    {
        this.provider = provider;
    }
    /// <summary>
    /// Supplies the hash signer for the ANSI DSA base, creating a new SignHash on each call.
    /// </summary>
    protected override ISignHash CreateSignAlgorithm()
    {
        return new SignHash(provider);
    }
    protected Aladdin.CAPI.CSP.Provider provider;
}
///////////////////////////////////////////////////////////////////////////
// VerifyData
///////////////////////////////////////////////////////////////////////////
public class VerifyData : ANSI.DSA.VerifyData
{
    /// <summary>
    /// Stores the provider for CreateVerifyAlgorithm, mirroring SignData.
    /// </summary>
    public VerifyData(Aladdin.CAPI.CSP.Provider provider, AlgorithmIdentifier parameters) 
        : base(provider.Factory, parameters) 
    {
        this.provider = provider;
    }
    /// <summary>
    /// Creates a new CSP-backed VerifyHash on each call.
    /// </summary>
    protected override IVerifyHash CreateVerifyAlgorithm()
    {
        return new VerifyHash(provider);
    }
    protected Aladdin.CAPI.CSP.Provider provider;
}
}
}
