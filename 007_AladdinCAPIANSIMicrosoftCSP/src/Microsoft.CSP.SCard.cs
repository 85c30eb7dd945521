/*
 * Exposes the Microsoft Base Smart Card Crypto Provider, opened as an RSA_FULL CSP, through the
 * library's provider interfaces. The constructor attaches a single MsBaseSCardStore that uses a
 * static password cache shared by every instance. Both store lookups return that one store,
 * whatever scope or name is asked for. Key generation, encryption, signing, verification and key
 * transport are created only for the RSA OID or the listed signature OIDs, each paired with its
 * hash identifier. Disposal releases the store before the base provider.
 */
namespace Aladdin.CAPI.ANSI.Microsoft.CSP
{
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using PasswordCache = Aladdin.CAPI.CSP.PasswordCache;
///////////////////////////////////////////////////////////////////////////
// ProviderSCard
///////////////////////////////////////////////////////////////////////////
public class ProviderSCard : ProviderRSA
{
    #region Construction
    public ProviderSCard(IFactory factory) : base(factory, (uint)PROV.RSA_FULL, "Microsoft Base Smart Card Crypto Provider") 
    {
        // The flag records whether construction finished. If creating the store throws, the
        // finally block disposes the base provider that is already open, so a half-built object
        // does not hold its handles.
        bool success = false;

        try
        {
            // Завершаем инициализацию провайдера
            this.store = new MsBaseSCardStore(this, KeyFlags.Exportable, Cache);
            success = true;
        }
        finally 
        {
            // Eсли мы породили исключение - освобождаем ресурсы
            if (!success) base.Dispose(true);
        }
    }
    #endregion
    #region IProvider override
    /// <summary>
    /// Ignores the scope and returns a one-element array holding the store made in the constructor.
    /// </summary>
    public override Aladdin.CAPI.ProviderStore[] GetStores(Aladdin.CAPI.IScope scope) 
    {
        return new Aladdin.CAPI.ProviderStore[] { store };
    }
    /// <summary>
    /// Every name, including unknown ones, yields the same store.
    /// </summary>
    public override Aladdin.CAPI.ProviderStore GetStore(string name)
    {
        return store;
    }
    #endregion
    #region Key generation

    /// <summary>
    /// Only the RSA key OID gets a generator; null means the key type is unsupported.
    /// </summary>
    public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory)
    {
        if (keyFactory.Oid == "1.2.840.113549.1.1.1") 
        {
            return new Aladdin.CAPI.ANSI.Microsoft.CSP.RSA.KeyPairGenerator(this, keyFactory);    
        }
        return null;
    }
    #endregion
    #region Algorithms
    /// <summary>
    /// Checks the interface type and then the OID, and returns null when no pair matches.
    /// Encryption and decryption are created with 0 as their second argument. For ISignData and
    /// IVerifyData each signature OID is paired with the hash identifier passed to the RSA data
    /// class; for example, 1.2.840.113549.1.1.5 gets 1.3.14.3.2.26.
    /// </summary>
    public override IAlgorithm CreateAlgorithm(ASN1.ISO.AlgorithmIdentifier parameters, Type type, params object[] context) 
    {
        string oid = parameters.Algorithm.Value;

        if (type == typeof(IAsymmetricEncryption)) 
        {
            if (oid == "1.2.840.113549.1.1.1")
            {
                return new Microsoft.CSP.RSA.Encryption(this, 0);
            }
        }
        if (type == typeof(IAsymmetricDecryption)) 
        {
            if (oid == "1.2.840.113549.1.1.1")
            {
                return new Microsoft.CSP.RSA.Decryption(this, 0);
            }
        }
        if (type == typeof(ISignHash)) 
        {
            if (oid == "1.2.840.113549.1.1.1")
            {
                return new Microsoft.CSP.RSA.SignHash(this);
            }
        }
        if (type == typeof(IVerifyHash)) 
        {
            if (oid == "1.2.840.113549.1.1.1")
            {
                return new Microsoft.CSP.RSA.VerifyHash(this);
            }
        }
        if (type == typeof(ISignData)) 
        {
            if (oid == "1.2.840.113549.1.1.2")
            {
                return new Microsoft.CSP.RSA.SignData(this, new AlgorithmIdentifier("1.2.840.113549.2.2", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.4")
            {
                return new Microsoft.CSP.RSA.SignData(this, new AlgorithmIdentifier("1.2.840.113549.2.5", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.5")
            {
                return new Microsoft.CSP.RSA.SignData(this, new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.11")
            {
                return new Microsoft.CSP.RSA.SignData(this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.12")
            {
                return new Microsoft.CSP.RSA.SignData(this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.13")
            {
                return new Microsoft.CSP.RSA.SignData(this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Null.Instance));
            }
        }

        if (type == typeof(IVerifyData)) 
        {
            if (oid == "1.2.840.113549.1.1.2")
            {
                return new Microsoft.CSP.RSA.VerifyData(this, new AlgorithmIdentifier("1.2.840.113549.2.2", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.4")
            {
                return new Microsoft.CSP.RSA.VerifyData(this, new AlgorithmIdentifier("1.2.840.113549.2.5", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.5")
            {
                return new Microsoft.CSP.RSA.VerifyData(this, new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.11")
            {
                return new Microsoft.CSP.RSA.VerifyData(this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.1", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.12")
            {
                return new Microsoft.CSP.RSA.VerifyData(this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.2", Null.Instance));
            }
            if (oid == "1.2.840.113549.1.1.13")
            {
                return new Microsoft.CSP.RSA.VerifyData(this, new AlgorithmIdentifier("2.16.840.1.101.3.4.2.3", Null.Instance));
            }
        }                
        if (type == typeof(IKeyTransmit)) 
        {
            if (oid == "1.2.840.113549.1.1.1") return new Microsoft.CSP.RSA.KeyTransmit(this);
        }
        if (type == typeof(IKeyRecieve))
        {
            if (oid == "1.2.840.113549.1.1.1") return new Microsoft.CSP.RSA.KeyRecieve(this);
        }
        return null;
    }
    #endregion

    #region Safe dispose
    /// <summary>
    /// The attribute opts this method into handling corrupted-state exceptions under the .NET
    /// Framework. On explicit disposal the store is released first, and the finally block releases
    /// the base provider even if that fails. On finalization only the base is released, because
    /// managed members are not touched from a finalizer.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // освобождаем дочерние объекты
                Dispose();
            } 
            finally
            {
                // освобождаем основные ресурсы
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
    /// <summary>
    /// The using statement disposes the store when it implements IDisposable and does nothing when
    /// the cast gives null.
    /// </summary>
    void Dispose() 
    {
        using (store as IDisposable) {}
    }
    #endregion
    #region Fields

    /// <summary>
    /// Created once in the constructor and returned by both store lookups.
    /// </summary>
    Aladdin.CAPI.ProviderStore store;
    #endregion

    #region Password cache
    /// <summary>
    /// Static, so one password cache is shared by the stores of all ProviderSCard instances.
    /// </summary>
    static PasswordCache Cache = new PasswordCache();
    #endregion
}
}
