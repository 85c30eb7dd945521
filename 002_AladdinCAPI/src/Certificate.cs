/*
 * Wraps a .NET X.509 certificate and parses its DER encoding once, at construction, into an ASN.1
 * TBSCertificate, a public key object and two extension values. All three constructors lead into
 * the one taking an X509Certificate, so parsing and the unsupported-key check happen on every
 * path. Accessors read either from the .NET object (text names, validity dates, version, raw
 * bytes) or from the decoded structure (DER-encoded names, serial, key info, extensions). Equality
 * and hash codes delegate to the wrapped .NET certificate.
 */
using System;
using System.Security;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// X509-сертификат
///////////////////////////////////////////////////////////////////////////
public class Certificate
{
/// <summary>
/// Copy of the passed certificate; it supplies the raw bytes that get decoded, plus names, dates
/// and equality.
/// </summary>
private System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;

    public Certificate(System.Security.Cryptography.X509Certificates.X509Certificate cert,
        IFactory factory)
    {
        // запомнить сертификат
        certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(cert);

        // раскодировать сертификат
        IEncodable e = Encodable.Decode(certificate.GetRawCertData());

        // выделить информацию из сертификата
        decoded = new Aladdin.ASN1.ISO.PKIX.Certificate(e).TBSCertificate;

        // раскодировать открытый ключ
        publicKey = PKI.DecodePublicKey(factory, decoded.SubjectPublicKeyInfo);

        // проверить открытый ключ
        if (publicKey == null) throw new NotSupportedException();

        // очистить разрешения
        keyUsage = KeyUsage.none; 

        // проверить наличие расширений
        if (decoded.Extensions == null) { keyID = null; return; }

        // обработать расширения
        foreach (Extension i in decoded.Extensions)
        {
            // при обработке ключа
            if (i.ExtnID.Value == "2.5.29.14")
            {
                // раскодировать ключ
                keyID = new OctetString(i.ExtnValue); continue;
            }

            // при обработке разрешений
            if (i.ExtnID.Value == "2.5.29.15")
            {
                // раскодировать разрешения
                keyUsage = (KeyUsage)new BitFlags(i.ExtnValue).Value; continue;
            }        
        }
    }
    public Certificate(byte[] data, IFactory factory) :
        this(new System.Security.Cryptography.X509Certificates.X509Certificate(data), factory)
    {
    }
    public Certificate(string file, IFactory factory) : 
        this(new System.Security.Cryptography.X509Certificates.X509Certificate(file), factory)
    {
    }
    /// <summary>
    /// Null when the certificate has no extensions or no subject key identifier extension.
    /// </summary>
    public OctetString SubjectKeyIdentifier { get { return keyID; } }
    /// <summary>
    /// Builds a new object from the decoded issuer and serial number on each call.
    /// </summary>
    public IssuerSerialNumber IssuerSerialNumber 
    {
        get {
            return new IssuerSerialNumber(decoded.Issuer, decoded.SerialNumber); 
        }
    }
    /// <summary>
    /// DER encodings of the names, unlike IssuerName and SubjectName below, which return the .NET
    /// text form.
    /// </summary>
    public byte[] IssuerDN { get { return decoded.Issuer.Encoded; } }
    public byte[] SubjectDN { get { return decoded.Subject.Encoded; } }
    public byte[] Encoded { get { return certificate.RawData; } }

    public int Version { get { return certificate.Version; } }
    public string IssuerName { get { return certificate.IssuerName.Name; } }
    public Math.BigInteger Serial { get { return decoded.SerialNumber.Value; } }
    public string SubjectName { get { return certificate.SubjectName.Name; } }
    public DateTime NotBefore { get { return certificate.NotBefore; } }
    public DateTime NotAfter { get { return certificate.NotAfter; } }
    public SubjectPublicKeyInfo PublicKeyInfo { get { return decoded.SubjectPublicKeyInfo; } }
    public IPublicKey PublicKey { get { return publicKey; } }
    /// <summary>
    /// KeyUsage.none both when the extension is absent and when it sets no bits.
    /// </summary>
    public KeyUsage KeyUsage { get { return keyUsage; } }
    /// <summary>
    /// Null when the certificate carries no extensions.
    /// </summary>
    public Extensions Extensions { get { return decoded.Extensions; } }

    public override string ToString()
    {
        // вернуть название сертификата
        return certificate.ToString();
    }
    /// <summary>
    /// Delegates to the wrapped certificate, as Equals does, so equal objects get equal hash codes.
    /// </summary>
    public override int GetHashCode()
    {
        // вернуть хэш-код сертификата
        return certificate.GetHashCode();
    }
    /// <summary>
    /// A Certificate can compare equal to a plain .NET X509Certificate; any other type, or null,
    /// gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        // при сравнении с сертификатом
        if (obj is Certificate) return Equals((Certificate)obj);

        // при сравнении с сертификатом .NET
        if (obj is System.Security.Cryptography.X509Certificates.X509Certificate) 
            return Equals((System.Security.Cryptography.X509Certificates.X509Certificate)obj);

        // сравнение не выполняется
        return false;
    }
    public virtual bool Equals(System.Security.Cryptography.X509Certificates.X509Certificate other)
    {
        // выполнить сравнение
        return certificate.Equals(other);
    }
    /// <summary>
    /// The cast to object keeps the null test from calling any overloaded == operator.
    /// </summary>
    public virtual bool Equals(Certificate other)
    {
        // проверить наличие сертификата
        if ((object)other == null) return false;

        // выполнить сравнение
        return certificate.Equals(other.certificate);
    }
/// <summary>
/// Set in the constructor and never reassigned.
/// </summary>
private TBSCertificate decoded;
private IPublicKey publicKey;
private OctetString keyID;
private KeyUsage keyUsage; // разрешения
}
}
