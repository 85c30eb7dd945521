/*
 * Supplies ASN.1 algorithm identifiers and public key parameters for a set of GOST-2012 object
 * identifiers, overriding a Culture base class. AlgorithmParameters picks parameters by exact
 * comparison of the OID string. Some OIDs get a NULL parameter, and cipher-style ones get a fresh
 * value plus a fixed parameter-set OID. The password-based OIDs borrow their hash, MAC and HMAC
 * identifiers from CultureGost2012_512.Instance, and any OID not matched is handed to the base
 * class. The OID properties and the Get*OID mappings return OIDs that AlgorithmParameters itself
 * recognizes, so an OID changed in one place must change in the other.
 */
using System;

using Aladdin.ASN1;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS5;

using Aladdin.CAPI;
using Aladdin.CAPI.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.NortaVio
{
    ///////////////////////////////////////////////////////////////////////////
    // Криптографические алгоритмы ГОСТ-2012
    ///////////////////////////////////////////////////////////////////////////
    public class CultureGost2012 : Culture
    {
        // Экземпляр класса
        public static readonly ICulture Instance = new CultureGost2012();

        ///////////////////////////////////////////////////////////////////////
        // Параметры алгоритма
        ///////////////////////////////////////////////////////////////////////
        public override AlgorithmIdentifier AlgorithmParameters(
            string oid, IRand rand)
        {
            // для буферов памяти
            byte[] data;
        
            // параметры алгоритма
            IEncodable param;
            
            // Comparisons are exact string matches, so any other spelling falls through to
            // base.AlgorithmParameters; rand is used only by the branches that generate salts, IVs
            // or UKMs.
            if (oid == "1.2.643.7.1.1.1.1") 
            {
                return new AlgorithmIdentifier(oid, Null.Instance); 
            }
            else if (oid == "1.2.643.7.1.1.2.2") 
            {
                return new AlgorithmIdentifier(oid, Null.Instance);
            }
            else if (oid == "1.2.643.7.1.1.3.2")
            {
                return new AlgorithmIdentifier(oid, Null.Instance);
            }
            else if (oid == "1.2.643.2.2.22")               // 1.2.643.2.2.22
            {
                // The synchronization value is a new zero-filled 8-byte array rather than one
                // drawn from rand, unlike the branch below; it is paired with the same
                // parameter-set OID used by the cipher and key wrap branches.
                OctetString imitSync = new OctetString(new byte[8]);

                CipherParameters cs = new CipherParameters(imitSync,
                    new ObjectIdentifier("1.2.643.7.1.2.5.1.1"));                
                
                return new AlgorithmIdentifier(oid, cs);
            }
            else if (oid == "1.2.643.7.1.1.4.1")
            {
                return new AlgorithmIdentifier(oid, Null.Instance);
            }
            else if (oid == "1.2.643.2.2.21")                   
            {                    
                // Eight bytes are generated from rand as the IV, so each call yields a different
                // identifier for the same OID.
                data = new byte[8]; Generate(rand, data, 0, data.Length);
                          
                OctetString iv = new OctetString(data);

                param = new CipherParameters(iv, 
                    new ObjectIdentifier("1.2.643.7.1.2.5.1.1")); 

                return new AlgorithmIdentifier(oid, param);
            }
            else if (oid == "1.2.840.113533.7.66.13") 
            {
                // A 32-byte salt is generated here; the hash and MAC identifiers come from
                // CultureGost2012_512, not from this class, so the result uses that culture's
                // choices.
                data = new byte[32]; Generate(rand, data, 0, data.Length);

                AlgorithmIdentifier preAlgorithm = 
                    CultureGost2012_512.Instance.HashParameters(rand);

                AlgorithmIdentifier algorithm = 
                    CultureGost2012_512.Instance.MacParameters(rand);                   

                // The PBMParameter holds salt, hash identifier, an iteration count fixed at 2000,
                // and MAC identifier in that order.
                PBMParameter pbmParams = new PBMParameter(
                    new OctetString(data), preAlgorithm, new Integer(2000),
                        algorithm);

                return new AlgorithmIdentifier(oid, pbmParams);
            }
            else if (oid == "1.2.840.113549.1.5.12") 
            {
                // The PRF identifier is taken from CultureGost2012_512's HMacParameters, again not
                // from this class.
                AlgorithmIdentifier algorithm = 
                    CultureGost2012_512.Instance.HMacParameters(rand);

                data = new byte[32]; Generate(rand, data, 0, data.Length);

                // The PBKDF2Parameter is built from a 32-byte salt, 2000 iterations, and a derived
                // key length of 32, so the output key is 32 bytes.
                IEncodable param1 = new PBKDF2Parameter((IEncodable)
                    new OctetString(data), new Integer(2000), 
                        new Integer(32), algorithm); 
                
                return new AlgorithmIdentifier(oid, param1);
            }
            else if (oid == "1.2.643.2.2.13.1") 
            {
                // ключевание с диверсификацией: случайный UKM и параметры шифрования
                data = new byte[8]; Generate(rand, data, 0, data.Length);

                // The UKM is eight bytes generated from rand, placed after the same parameter-set
                // OID the cipher branches use.
                return new AlgorithmIdentifier(oid, new KeyWrapParameters(
                    new ObjectIdentifier("1.2.643.7.1.2.5.1.1"), new OctetString(data)));
            }
            else if (oid == "1.2.643.7.1.1.6.1") 
            {
                // согласование ключей с параметрами ключевания
                return new AlgorithmIdentifier(oid, KeyWrapParameters(rand));
            }

            return base.AlgorithmParameters(oid, rand);
        }        
        
        /// <summary>
        /// Only one key OID is supported; any other OID, or a usage with neither signing nor
        /// key-exchange bits, throws NotSupportedException.
        /// </summary>
        public override AlgorithmIdentifier KeyParameters(
            string oid, KeyUsage keyUsage)
        {
            if (oid == "1.2.643.7.1.1.1.1") 
            {
                // Signing bits are tested first, so a usage of digitalSignature plus
                // keyEncipherment takes this branch and the signing curve; a usage of zero reaches
                // the throw below.
                if ((keyUsage & (KeyUsage.digitalSignature | 
                    KeyUsage.certificateSignature | KeyUsage.crlSignature)) != 0)
                {
                    ObjectIdentifier curveID = new ObjectIdentifier("1.2.643.2.2.35.1");                    
                    
                    ObjectIdentifier digestID = new ObjectIdentifier("1.2.643.7.1.1.2.2"); 
                    
                    ObjectIdentifier cipherID = new ObjectIdentifier(
                        "1.2.643.7.1.2.5.1.1");

                    IEncodable param = new PublicKeyParameters(curveID, digestID, cipherID);                    
                    
                    return new AlgorithmIdentifier(oid, param);
                }
                // для экспорта ключей
                else if ((keyUsage & (KeyUsage.keyEncipherment | KeyUsage.keyAgreement)) != 0)
                {
                    // Key exchange keys get a different curve OID but the same digest and cipher
                    // parameter OIDs as signing keys.
                    ObjectIdentifier curveId = new ObjectIdentifier("1.2.643.2.2.36.0");
                    
                    ObjectIdentifier digestId = new ObjectIdentifier("1.2.643.7.1.1.2.2"); 

                    ObjectIdentifier cipherId = new ObjectIdentifier(
                        "1.2.643.7.1.2.5.1.1");

                    IEncodable param = new PublicKeyParameters(curveId, digestId, cipherId);
                    
                    return new AlgorithmIdentifier(oid, param);
                }
                else throw new NotSupportedException();
            }
            throw new NotSupportedException();
        }

        ///////////////////////////////////////////////////////////////////////
        // Константы алгоритмов
        ///////////////////////////////////////////////////////////////////////
        protected override String HashOID      { get { return "1.2.643.7.1.1.2.2"; } } 

        /// <summary>
        /// Each of these OIDs, like HashOID above, has its own branch in AlgorithmParameters, so
        /// its parameters are built here rather than by the base class.
        /// </summary>
        protected override String MacOID       { get { return "1.2.643.2.2.22";    } } 
        protected override String HMacOID      { get { return "1.2.643.7.1.1.4.1"; } } 
        protected override String CipherOID    { get { return "1.2.643.2.2.21";    } } 
        protected override String KeyWrapOID   { get { return "1.2.643.2.2.13.1";  } } 

        ///////////////////////////////////////////////////////////////////////
        // Преобразование алгоритма для подписи
        ///////////////////////////////////////////////////////////////////////
        protected override String GetSignHashOID(String oid)
        {
            if (oid == "1.2.643.7.1.1.1.1")
            {
                // The key OID itself is returned as the signing hash OID, unchanged.
                return "1.2.643.7.1.1.1.1";
            }
            return base.GetSignHashOID(oid);
        }
        
        protected override String GetSignOID(String oid)
        {
            if (oid == "1.2.643.7.1.1.1.1") 
            {
                // Signing with this key maps to an OID that AlgorithmParameters encodes with NULL
                // parameters.
                return "1.2.643.7.1.1.3.2";
            }
            return base.GetSignOID(oid);
        }

        ///////////////////////////////////////////////////////////////////////
        // Преобразование алгоритма для транспортировки и согласования ключей
        ///////////////////////////////////////////////////////////////////////
        protected override String GetTransportOID(String oid)
        {
            if (oid == "1.2.643.7.1.1.1.1")   
            {
                // For transport, the key OID is kept as is rather than mapped to another one.
                return "1.2.643.7.1.1.1.1";
            }
            return base.GetTransportOID(oid);
        }

        protected override String GetAgreementOID(String oid)
        {
            if (oid == "1.2.643.7.1.1.1.1") 
            {
                // Agreement maps to the OID whose AlgorithmParameters branch attaches key wrap
                // parameters.
                return "1.2.643.7.1.1.6.1";
            }
            return base.GetAgreementOID(oid);
        }
    }        
}
