/*
 * Maps algorithm object identifiers to default ASN.1 AlgorithmIdentifier values and routes key
 * identifiers to the sign, hash, cipher, transport and agreement identifiers that the base Culture
 * asks for. AlgorithmParameters is a chain of exact string comparisons. Identifiers without
 * parameters get an explicit ASN.1 NULL, ones needing a per-use value fill a fresh 8- or 16-byte
 * buffer through Generate with the caller's rand, and a few composite ones call
 * AlgorithmParameters again for their inner identifiers; anything unmatched goes to the base
 * class. KeyParameters has no such fallback and throws for unknown key identifiers. Every
 * identifier returned by the overrides and default properties here has its own branch in
 * AlgorithmParameters, so a change to one side should be matched on the other. Passwords become
 * big-endian UTF-16 bytes with a zero terminator, and PKCS#12 MACs are built as new PBMACPKCS12
 * objects.
 */
using System;
using System.Security.Cryptography;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS1;
using Aladdin.ASN1.ISO.PKCS.PKCS12;
using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Aladdin.ASN1.ANSI;
using Aladdin.ASN1.ANSI.RSA;
using Aladdin.ASN1.ANSI.X942;
using Aladdin.ASN1.ANSI.X957;

using Aladdin.Logging;

namespace Aladdin.CAPI.ANSI
{
///////////////////////////////////////////////////////////////////////////
// Культура по умолчанию
///////////////////////////////////////////////////////////////////////////
public class Culture : CAPI.Culture
{
    // Культура по умолчанию
    public static readonly ICulture Instance = new Culture();

    ///////////////////////////////////////////////////////////////////////////
    // Параметры алгоритма
    ///////////////////////////////////////////////////////////////////////////
    public override AlgorithmIdentifier AlgorithmParameters(string oid, IRand rand)
    {
        // Параметры алгоритма 
        if (oid == "1.2.840.113549.2.5") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // Each Null.Instance branch encodes explicit NULL parameters instead of leaving the field
        // empty; the comparisons are exact string matches, so an identifier with spaces or a
        // trailing dot falls through to the base class.
        if (oid == "1.3.36.3.2.1")
            return new AlgorithmIdentifier(oid, Null.Instance);

        // HashOID below returns this identifier. The 1.2.840.113549.1.1.8, 1.1.7 and 1.1.10
        // branches also use it as their inner hash, so its NULL parameters end up nested inside
        // those identifiers.
        if (oid == "1.3.14.3.2.26") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.2.1") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.2.2") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.2.3") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.3.6.1.5.5.8.1.1") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.3.6.1.5.5.8.1.2") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.3.6.1.5.5.8.1.4") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // HMacOID below returns this identifier, so the default MAC gets NULL parameters and
        // consumes nothing from rand.
        if (oid == "1.2.840.113549.2.7") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.2.9") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.2.10") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.2.11") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.3.14.3.2.6") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // Fills an 8-byte buffer through Generate from rand and wraps it as a bare OctetString;
        // each call produces a new buffer, so two identifiers built for this OID normally differ.
        if (oid == "1.3.14.3.2.7") 
        {
            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            
            IEncodable encodable = new OctetString(param8);
            return new AlgorithmIdentifier(oid, encodable);
        }

        // Same 8-byte generated value, but wrapped in FBParameter together with Integer(64), which
        // equals the buffer length in bits (8 × 8 = 64); the next branch is identical apart from
        // the identifier.
        if (oid == "1.3.14.3.2.8") 
        {
            byte[]  param8        = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            IEncodable encodable = new FBParameter(new OctetString(param8), 
                new Integer(64));

            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "1.3.14.3.2.9") 
        {
            byte[]  param8        = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            IEncodable encodable = new FBParameter(new OctetString(param8), 
                new Integer(64));

            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "1.3.14.3.2.17") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // CipherOID below returns this identifier, so the default cipher gets a fresh 8-byte
        // OctetString generated from rand on every call.
        if (oid == "1.2.840.113549.3.7") 
        {
            byte[]  param8        = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            IEncodable encodable = new OctetString(param8);

            return new AlgorithmIdentifier(oid, encodable);
        }
        
        // Each 2.16.840.1.101.3.4.1 group follows the same pattern. The first identifier (.1, .21,
        // .41) gets NULL, and the next three get generated 16-byte values. The last of those three
        // (.4, .24, .44) wraps its value in FBParameter.
        if (oid == "2.16.840.1.101.3.4.1.1") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // Same shape as the 8-byte branches, but with 16 bytes; where FBParameter is used below,
        // the integer is 128, again the buffer size in bits (16 × 8).
        if (oid == "2.16.840.1.101.3.4.1.2") 
        {
            byte[] param16 = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new OctetString(param16);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.3") 
        {
            byte[] param16 = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new OctetString(param16);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.4") 
        {
            byte[] param16  = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new FBParameter(new OctetString(param16), new Integer(128));
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.21") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.22") 
        {
            byte[] param16  = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new OctetString(param16);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.23") 
        {
            byte[] param16  = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new OctetString(param16);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.24") 
        {
            byte[] param16  = new byte[16];
            Generate(rand, param16, 0, param16.Length);

            IEncodable encodable = new FBParameter(new OctetString(param16), new Integer(128));
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.41") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.42") 
        {
            byte[] param16 = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new OctetString(param16);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.43") 
        {
            byte[] param16 = new byte[16];
            Generate(rand, param16, 0, param16.Length);
            
            IEncodable encodable = new OctetString(param16);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "2.16.840.1.101.3.4.1.44") 
        {
            byte[] param16 = new byte[16];
            Generate(rand, param16, 0, param16.Length);

            IEncodable encodable = new FBParameter(new OctetString(param16), new Integer(128));
            return new AlgorithmIdentifier(oid, encodable);
        }

        // RC2CBCParameter takes the fixed integer 256 first and the 8-byte generated value second,
        // the reverse of the OctetString-first order used by FBParameter.
        if (oid == "1.2.840.113549.3.2") 
        {
            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            
            IEncodable encodable = new RC2CBCParameter(256, new OctetString(param8));
            return new AlgorithmIdentifier(oid, encodable);
        }

        // The PBE branches from here to 1.2.840.113549.1.12.1.4 all build the same PBEParameter:
        // an 8-byte generated salt and a count of 1024. The constant is repeated in each of the
        // eight branches, so changing it means editing all of them.
        if (oid == "1.2.840.113549.1.5.3") {
            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);

            PBEParameter param = new PBEParameter(new OctetString(param8), new Integer(1024));
            IEncodable encodable = param;
            return new AlgorithmIdentifier(oid, encodable);
        }
        
        if (oid == "1.2.840.113549.1.5.6") {
        
            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            PBEParameter param = new PBEParameter(new OctetString(param8), new Integer(1024));
            IEncodable encodable = param;
            return new AlgorithmIdentifier(oid, encodable);
        }
        
        if (oid == "1.2.840.113549.1.5.10") {
        
            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            PBEParameter param = new PBEParameter(new OctetString(param8), new Integer(1024));
            IEncodable encodable = param;
            return new AlgorithmIdentifier(oid, encodable);

        }

        if (oid == "1.2.840.113549.1.5.11") {

            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            PBEParameter param = new PBEParameter(new OctetString(param8), new Integer(1024));
            IEncodable encodable = param;
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "1.2.840.113549.1.12.1.5") {
 
            byte[] param8 = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            PBEParameter param = new PBEParameter(new OctetString(param8), new Integer(1024));
            IEncodable encodable = param;
            return new AlgorithmIdentifier(oid, encodable);
        }
        
        if (oid == "1.2.840.113549.1.12.1.6") 
        {
            byte[] param8   = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            IEncodable encodable = new PBEParameter(new OctetString(param8), new Integer(1024));

            return new AlgorithmIdentifier(oid, encodable);
        }
        
        // PasswordOID below returns this identifier, so the default password-based scheme gets a
        // new 8-byte salt on every call together with the fixed 1024.
        if (oid == "1.2.840.113549.1.12.1.3") 
        {
            byte[] param8   = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            IEncodable encodable = new PBEParameter(new OctetString(param8), new Integer(1024));

            return new AlgorithmIdentifier(oid, encodable);
        }
        
        if (oid == "1.2.840.113549.1.12.1.4") 
        {
            byte[] param8   = new byte[8];
            Generate(rand, param8, 0, param8.Length);
            IEncodable encodable = new PBEParameter(new OctetString(param8), new Integer(1024));

            return new AlgorithmIdentifier(oid, encodable);
        }

        // These two identifiers take NULL parameters and no randomness. So do the
        // 2.16.840.1.101.3.4.1 .5/.25/.45 and .8/.28/.48 identifiers that follow.
        if (oid == "1.2.840.113549.1.9.16.3.6") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.1.9.16.3.7") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.5") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.25") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.45") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.8") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.28") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "2.16.840.1.101.3.4.1.48") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // The parameters here are a whole nested AlgorithmIdentifier for the inner hash, obtained
        // by calling this method again. Since that call returns NULL parameters, the result is
        // {this OID, {hash OID, NULL}} and rand is not read.
        if (oid == "1.2.840.113549.1.1.8") 
        {
            // Параметры алгоритма
            IEncodable encodable = AlgorithmParameters("1.3.14.3.2.26", rand);
            return new AlgorithmIdentifier(oid, encodable);
        }
        // GetCipherOID, GetSignHashOID and GetTransportOID return this identifier unchanged, and
        // KeyParameters also gives it NULL parameters.
        if (oid == "1.2.840.113549.1.1.1") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // Builds RSAESOAEPParams from the same defaults as the PSS branch: the hash identifier,
        // the mask identifier from the branch above (which itself nests the hash), and an empty
        // byte array as the third field. Both recursive calls end in NULL branches, so rand is
        // never read here.
        if (oid == "1.2.840.113549.1.1.7") 
        {
            // Параметры алгоритма
            AlgorithmIdentifier hashParameters = AlgorithmParameters("1.3.14.3.2.26", rand);
            AlgorithmIdentifier maskParameters = AlgorithmParameters("1.2.840.113549.1.1.8", rand);
            RSAESOAEPParams encodable = 
                new RSAESOAEPParams(hashParameters, maskParameters, new OctetString(new byte[0]));

            return new AlgorithmIdentifier(oid, encodable);
        }
        
        if (oid == "1.2.840.10040.4.1") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.3.36.3.3.1.2") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.1.1.4") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // GetSignOID maps the key identifier 1.2.840.113549.1.1.1 to this one, so the default
        // signature identifier for that key carries NULL parameters.
        if (oid == "1.2.840.113549.1.1.5") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.1.1.11") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.1.1.12") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.1.1.13") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        if (oid == "1.2.840.113549.1.1.10") 
        {
            // Параметры алгоритма
            var hashParameters = AlgorithmParameters("1.3.14.3.2.26", rand);
            // PSS defaults are SHA-1 with MGF1 over SHA-1 and a salt of 20 bytes, equal to the
            // SHA-1 output length. The fourth field is the standard trailer field 1, so a change
            // to the hash should revisit the salt length.
            var maskParameters = AlgorithmParameters("1.2.840.113549.1.1.8", rand);
            // Neither nested call above reads rand, so their order does not affect the output. The
            // two Integer values stay fixed whatever the hash identifier returns.
            IEncodable encodable = new RSASSAPSSParams(hashParameters, maskParameters, 
                new Integer(20), new Integer(1));

            return new AlgorithmIdentifier(oid, encodable);
        }
            
        // GetSignOID maps 1.2.840.10040.4.1 to this identifier, which gets NULL parameters like
        // the key identifier itself.
        if (oid == "1.2.840.10040.4.3") 
            return new AlgorithmIdentifier(oid, Null.Instance);

        // Both key wrap identifiers defer to KeyWrapParameters with the same rand. GetTransportOID
        // and GetAgreementOID map 1.2.840.10046.2.1 to the second of them.
        if (oid == "1.2.840.113549.1.9.16.3.10") 
        {
            // Параметры алгоритма
            IEncodable encodable = KeyWrapParameters(rand);
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "1.2.840.113549.1.9.16.3.5") 
        {
            // Параметры алгоритма
            IEncodable encodable = KeyWrapParameters(rand);
            return new AlgorithmIdentifier(oid, encodable);
        }

        // Anything not matched above, including a null oid (every comparison is then false), is
        // handed to the base implementation unchanged.
        return base.AlgorithmParameters(oid, rand);
    }

    ///////////////////////////////////////////////////////////////////////////
    // Параметры ключа
    ///////////////////////////////////////////////////////////////////////////
    public override AlgorithmIdentifier KeyParameters(string oid, KeyUsage keyUsage)
    {
        // Unlike AlgorithmParameters, keyUsage is ignored, only three key identifiers are
        // recognized, and no randomness is involved.
        if (oid == "1.2.840.113549.1.1.1") 
            return new AlgorithmIdentifier(oid, Null.Instance);
				
        // The EphemeralParameters names are fully qualified because the X957 and X942 namespaces
        // are both imported and both define that type, so the short name would be ambiguous.
        if (oid == "1.2.840.10040.4.1") 
        {
            // Параметры алгоритма
            IEncodable encodable = ASN1.ANSI.X957.EphemeralParameters.Instance;
            return new AlgorithmIdentifier(oid, encodable);
        }

        if (oid == "1.2.840.10046.2.1") 
        {
            // Параметры алгоритма
            IEncodable encodable = ASN1.ANSI.X942.EphemeralParameters.Instance;
            return new AlgorithmIdentifier(oid, encodable);
        }

        // Any other identifier, null included, throws NotSupportedException here instead of
        // reaching the base class.
        throw new NotSupportedException();
    }

    ///////////////////////////////////////////////////////////////////////////
    // Идентификатор алгоритма хэширования
    ///////////////////////////////////////////////////////////////////////////
    protected override string HashOID { get { return "1.3.14.3.2.26"; }} 

    ///////////////////////////////////////////////////////////////////////////
    //  Идентификатор алгоритма MAC
    ///////////////////////////////////////////////////////////////////////////
    protected override string HMacOID { get { return "1.2.840.113549.2.7"; }} 

    ///////////////////////////////////////////////////////////////////////////
    // Идентификатор алгоритма шифрования
    ///////////////////////////////////////////////////////////////////////////
    protected override string CipherOID { get { return "1.2.840.113549.3.7"; }} 

    ///////////////////////////////////////////////////////////////////////////
    // Идентификатор алгоритма генерации ключа
    ///////////////////////////////////////////////////////////////////////////
    protected override string PasswordOID { get { return "1.2.840.113549.1.12.1.3"; }} 

    ///////////////////////////////////////////////////////////////////////////
    // Получить идентификатор алгоритма шифрования
    ///////////////////////////////////////////////////////////////////////////
    protected override string GetCipherOID(string oid)
    {
        // получить идентификатор алгоритма
        if (oid == "1.2.840.113549.1.1.1") return "1.2.840.113549.1.1.1";

        // получить идентификатор алгоритма
        return base.GetCipherOID(oid);
    } 

    ///////////////////////////////////////////////////////////////////////////
    // Получить идентификатор алгоритма вычисления подписи
    ///////////////////////////////////////////////////////////////////////////
    protected override string GetSignHashOID(string oid)
    {

        // получить идентификатор алгоритма
        if (oid == "1.2.840.113549.1.1.1") return "1.2.840.113549.1.1.1";
        // For these two keys, the identifier used for hashing during signing is the key identifier
        // itself; other keys are resolved by the base class.
        if (oid == "1.2.840.10040.4.1") return "1.2.840.10040.4.1";

        // получить идентификатор алгоритма
        return base.GetSignHashOID(oid);
    }
        
    ///////////////////////////////////////////////////////////////////////////
    // Получить идентификатор алгоритма подписи
    ///////////////////////////////////////////////////////////////////////////
    protected override string GetSignOID(string oid)
    {
        // получить идентификатор алгоритма
        if (oid == "1.2.840.113549.1.1.1") return "1.2.840.113549.1.1.5";
        // The key identifier maps to a different signature identifier here: 1.2.840.10040.4.1 to
        // 1.2.840.10040.4.3, and 1.2.840.113549.1.1.1 to 1.2.840.113549.1.1.5. Both targets get
        // NULL parameters in AlgorithmParameters.
        if (oid == "1.2.840.10040.4.1") return "1.2.840.10040.4.3";

        // получить идентификатор алгоритма
        return base.GetSignOID(oid);
    }
        
    ///////////////////////////////////////////////////////////////////////////
    // Получить идентификатор алгоритма обмена ключей
    ///////////////////////////////////////////////////////////////////////////
    protected override string GetTransportOID(string oid)
    {
        // получить идентификатор алгоритма
        if (oid == "1.2.840.113549.1.1.1") return "1.2.840.113549.1.1.1";
        // The 1.2.840.10046.2.1 key is sent to the key wrap identifier whose parameters come from
        // KeyWrapParameters. GetAgreementOID uses the same mapping, so transport and agreement for
        // that key resolve to one identifier and should be changed together.
        if (oid == "1.2.840.10046.2.1") return "1.2.840.113549.1.9.16.3.5";


        // получить идентификатор алгоритма
        return base.GetTransportOID(oid);
    }
        
    ///////////////////////////////////////////////////////////////////////////
    // Получить идентификатор алгоритма выработки общего секрета
    ///////////////////////////////////////////////////////////////////////////
    protected override string GetAgreementOID(string oid)
    {
        // получить идентификатор алгоритма
        if (oid == "1.2.840.10046.2.1") return "1.2.840.113549.1.9.16.3.5";

        // получить идентификатор алгоритма
        return base.GetAgreementOID(oid);
    }
        
    ///////////////////////////////////////////////////////////////////////////
    // Закодировать пароль
    ///////////////////////////////////////////////////////////////////////////
    public override IKey EncodePassword(string password)
    {
        // закодировать пароль      
        byte[] encoding  = new byte[password.Length * 2 + 2];
        // The buffer holds two bytes per UTF-16 code unit plus two extra bytes that stay zero as a
        // terminator: for "ab" it is 6 bytes, 00 61 00 62 00 00. An empty password yields just 00
        // 00, and a null one throws at password.Length.
        System.Text.Encoding.BigEndianUnicode.GetBytes(password, 0, password.Length, encoding, 0);

        // закодировать пароль      
        return Key.FromBinary(encoding);
    }

    ///////////////////////////////////////////////////////////////////////////
    // Получить алгоритм имитозащиты для PKCS12
    ///////////////////////////////////////////////////////////////////////////
    public override IMac GetPBMACPKCS12(IHash hashAlgorithm, byte[] salt, int iterations)
    {
        // получить алгоритм
        return new PBMACPKCS12(hashAlgorithm, salt, iterations);
    }
}
}
