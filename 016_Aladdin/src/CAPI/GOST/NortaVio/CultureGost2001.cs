/*
 * Supplies default ASN.1 algorithm identifiers for a GOST R 34.10-2001 culture by overriding
 * members of the Culture base class. AlgorithmParameters and KeyParameters switch on the OID
 * string. A matched OID gets one of three results: a fixed parameter set, an 8-byte IV drawn from
 * the supplied random source, or an ASN.1 NULL; an OID with no branch in AlgorithmParameters falls
 * through to the base. The OID properties name the algorithm OIDs this culture uses. The Get...OID
 * overrides map the key OID 1.2.643.2.2.19 to its signing, transport and agreement OIDs. One
 * shared instance is exposed through the static Instance field.
 */
namespace Aladdin.CAPI.GOST.NortaVio
{
    using System;
    using Aladdin.Logging;
    using AlgorithmIdentifier = Aladdin.ASN1.ISO.AlgorithmIdentifier;
    using GostCipher = Aladdin.ASN1.GOST.NortaVio.CipherParameters;
    using KeyWrapParameters = Aladdin.ASN1.GOST.NortaVio.KeyWrapParameters;
    using PublicKeyParameters = Aladdin.ASN1.GOST.NortaVio.PublicKeyParameters;

    ///////////////////////////////////////////////////////////////////////////
    // Криптографическая культура для ГОСТ Р 34.10-2001

    public class CultureGost2001 : Culture
    {
        // внутренняя функция
        private AlgorithmIdentifier Gost2001KeyParams(
            string oid, KeyUsage keyUsage)
        {
            // Builds the public key parameters from the usage flags. The signature test runs
            // first, so a usage with both digitalSignature and keyAgreement gets parameter set
            // 1.2.643.2.2.35.1, and a usage with none of the five checked flags throws
            // NotSupportedException.
            ASN1.ObjectIdentifier paramSet, digestSet;

            // в зависимости от алгоритма
            if ((keyUsage & (KeyUsage.digitalSignature | 
                KeyUsage.certificateSignature | KeyUsage.crlSignature)) != 0)
            {
                // Signature usage pairs parameter set 1.2.643.2.2.35.1 with digest set
                // 1.2.643.2.2.30.1; every PublicKeyParameters call in this class passes null as
                // its third argument.
                paramSet   = new ASN1.ObjectIdentifier("1.2.643.2.2.35.1");
                digestSet  = new ASN1.ObjectIdentifier("1.2.643.2.2.30.1");
                
                ASN1.IEncodable parameters = new PublicKeyParameters(
                    paramSet, digestSet, null
                );

                // вернуть параметры
                return new AlgorithmIdentifier(oid, parameters);
            }
            else if ((keyUsage & (KeyUsage.keyEncipherment | KeyUsage.keyAgreement)) != 0)
            {
                // Encipherment or agreement usage changes only the parameter set, to
                // 1.2.643.2.2.36.0; the digest set stays the same.
                paramSet   = new ASN1.ObjectIdentifier("1.2.643.2.2.36.0");
                digestSet  = new ASN1.ObjectIdentifier("1.2.643.2.2.30.1");
                
                ASN1.IEncodable parameters = new PublicKeyParameters(
                    paramSet, digestSet, null
                );

                // вернуть параметры
                return new AlgorithmIdentifier(oid, parameters);
            }

            // некорректный вызов
            throw new NotSupportedException();
        }

        // сгенерировать ключевую информацию по умолчанию
        public override AlgorithmIdentifier AlgorithmParameters(string oid, IRand rand)
        {
            // в зависимости от алгоритма
            if (oid == "1.2.643.2.2.9")
            {
                // Hash and HMAC OIDs carry an ASN.1 NULL in place of parameters.
                return new AlgorithmIdentifier(oid, ASN1.Null.Instance);
            }
            else
            if (oid == "1.2.643.2.2.10")
            {
                return new AlgorithmIdentifier(oid, ASN1.Null.Instance);
            }
            else
            if (oid == "1.2.643.2.2.22")
            {
                // The MAC IV is eight zero bytes rather than being drawn from rand, so repeated
                // calls give identical identifiers; the cipher branch below differs only in
                // filling its IV through base.Generate.
                ASN1.OctetString iv = new ASN1.OctetString(new byte[8]);
                ASN1.IEncodable parameters = new GostCipher(iv,
                    new ASN1.ObjectIdentifier("1.2.643.2.2.31.1")
                );
                return new AlgorithmIdentifier(oid, parameters);
            }
            else
            if (oid == "1.2.643.2.2.21")
            {
                // Each call draws a fresh 8-byte IV from rand, so two calls with this OID give
                // different parameters; cipher and MAC both pair their IV with parameter set
                // 1.2.643.2.2.31.1.
                byte[] iv = new byte[8]; base.Generate(rand, iv, 0, iv.Length);
                ASN1.IEncodable parameters = new GostCipher(new ASN1.OctetString(iv),
                    new ASN1.ObjectIdentifier("1.2.643.2.2.31.1")
                );
                return new AlgorithmIdentifier(oid, parameters);
            }
            else
            if (oid == "1.2.643.2.2.13.0")
            {
                byte[] iv = new byte[8]; base.Generate(rand, iv, 0, iv.Length);
                // Both key-wrap OIDs build the same structure, but KeyWrapParameters takes the
                // parameter set first and the IV second, the reverse of GostCipher's argument
                // order.
                ASN1.IEncodable parameters = new KeyWrapParameters(
                    new ASN1.ObjectIdentifier("1.2.643.2.2.31.1"), new ASN1.OctetString(iv)
                );
                return new AlgorithmIdentifier(oid, parameters);
            }
            else
            if (oid == "1.2.643.2.2.13.1")
            {
                byte[] iv = new byte[8]; base.Generate(rand, iv, 0, iv.Length);
                ASN1.IEncodable parameters = new KeyWrapParameters(
                    new ASN1.ObjectIdentifier("1.2.643.2.2.31.1"), new ASN1.OctetString(iv)
                );
                return new AlgorithmIdentifier(oid, parameters);
            }
            else
            // только Gost Sign для 2001
            if (oid == "1.2.643.2.2.19")
            {
                return new AlgorithmIdentifier(oid, ASN1.Null.Instance);
            }
            else
            // подпись с хэшированием для 2001
            if (oid == "1.2.643.2.2.3")
            {
                return new AlgorithmIdentifier(oid, ASN1.Null.Instance);
            }
            else
            // только Gost Agree для 2001
            if (oid == "1.2.643.2.2.96")
            {
                // The agreement OID takes its parameters from the base class's
                // KeyWrapParameters(rand) method, not from the KeyWrapParameters type used above,
                // although both share the name.
                ASN1.IEncodable agreeParameters = KeyWrapParameters(rand); 
                return new AlgorithmIdentifier(oid, agreeParameters);
            }
            else
            // использовать стандартные параметры
            {
                // Any OID not matched above is left to Culture.AlgorithmParameters.
                return base.AlgorithmParameters(oid, rand);
            }
        }

        // параметры ключевой информации по умолчанию
        public override AlgorithmIdentifier KeyParameters(string oid, KeyUsage keyUsage)
        {
            // Only the key OID 1.2.643.2.2.19 is accepted; any other OID throws before the usage
            // flags are examined.
            if (oid != "1.2.643.2.2.19")
                throw new NotSupportedException();

            // The flag tests mirror Gost2001KeyParams: for example,
            // digitalSignature|keyEncipherment takes this first branch and gets 1.2.643.2.2.35.1,
            // keyAgreement alone gets 1.2.643.2.2.36.0, and a usage of zero throws.
            if ((keyUsage & (KeyUsage.digitalSignature | 
                KeyUsage.certificateSignature | KeyUsage.crlSignature)) != 0)
            {
                // для подписи использовать параметры подписи A, ГОСТ Р 34.11-94
                ASN1.ObjectIdentifier pm = new ASN1.ObjectIdentifier("1.2.643.2.2.35.1");
                ASN1.ObjectIdentifier dm = new ASN1.ObjectIdentifier("1.2.643.2.2.30.1");
                ASN1.IEncodable paramSet = new PublicKeyParameters(pm, dm, null);

                // вернуть параметры
                return new AlgorithmIdentifier(oid, paramSet);
            }
            else if ((keyUsage & (KeyUsage.keyEncipherment | KeyUsage.keyAgreement)) != 0)
            {
                // для согласования использовать параметры обмена XchA, ГОСТ Р 34.11-94
                ASN1.ObjectIdentifier pm = new ASN1.ObjectIdentifier("1.2.643.2.2.36.0");
                ASN1.ObjectIdentifier dm = new ASN1.ObjectIdentifier("1.2.643.2.2.30.1");
                ASN1.IEncodable paramSet = new PublicKeyParameters(pm, dm, null);

                // вернуть параметры
                return new AlgorithmIdentifier(oid, paramSet);
            }
            else
            {
                // некорректный вызов
                throw new NotSupportedException();
            }
        }

        // имя криптографического алгоритма
        protected override String HashOID { get { 
            // Each OID returned by these properties has its own branch in AlgorithmParameters, so
            // its default parameters are built in this class rather than in Culture.
            return "1.2.643.2.2.9"; 
        }}
        protected override String MacOID { get { 
            return "1.2.643.2.2.22";  
        }}
        protected override String HMacOID { get { 
            return "1.2.643.2.2.10"; 
        }}
        protected override String CipherOID { get { 
            return "1.2.643.2.2.21"; 
        }}
        protected override String KeyWrapOID { get { 
            // The wrap OID returned is 1.2.643.2.2.13.1; 1.2.643.2.2.13.0 also has a branch in
            // AlgorithmParameters but is not returned here.
            return "1.2.643.2.2.13.1"; 
        }}

        // расшифровать атрибуты
        protected override String GetSignHashOID(String oid)
        {
            // For the key OID, the hash-for-signing OID is that same OID; every other OID keeps
            // the mapping from Culture.
            if (oid == "1.2.643.2.2.19")
            {
                return "1.2.643.2.2.19";
            }
            else
            {
                return base.GetSignHashOID(oid);
            }
        }

        // расшифровать атрибуты
        protected override String GetSignOID(String oid)
        {
            if (oid == "1.2.643.2.2.19")
            {
                // A key with OID 1.2.643.2.2.19 signs under 1.2.643.2.2.3, which
                // AlgorithmParameters encodes with NULL parameters.
                return "1.2.643.2.2.3";
            }
            else
            {
                return base.GetSignOID(oid);
            }
        }

        // расшифровать атрибуты
        protected override String GetTransportOID(String oid)
        {
            if (oid == "1.2.643.2.2.19")
            {
                // Transport also reuses the key OID itself.
                return "1.2.643.2.2.19";
            }
            else
            {
                return base.GetTransportOID(oid);
            }
        }

        // расшифровать атрибуты
        protected override String GetAgreementOID(String oid)
        {
            if (oid == "1.2.643.2.2.19")
            {
                // Agreement maps to 1.2.643.2.2.96, whose identifier gets the key-wrap parameters
                // that AlgorithmParameters builds from rand.
                return "1.2.643.2.2.96";
            }
            else
            {
                return base.GetAgreementOID(oid);
            }
        }

        // информация о культуре
        public static readonly ICulture Instance = new CultureGost2001();
    }
}
