using System;

namespace Aladdin.CAPI.GOST.NortaVio
{
    ///////////////////////////////////////////////////////////////////////////
    // Таблица параметров ГОСТ Р 34.10-2012 (512 битный ключ)
    ///////////////////////////////////////////////////////////////////////////
    public class CultureGost2012_512 : Culture
    {
        // единственный экземпляр таблицы
        public static readonly ICulture Instance  = new CultureGost2012_512();

        #region Параметры алгоритмов

        // параметры по умолчанию для заданного алгоритма
        public override ASN1.ISO.AlgorithmIdentifier AlgorithmParameters(string oid, IRand rand)
        {
            // проверить указание
            if (oid == "1.2.643.7.1.1.1.2")
                return new ASN1.ISO.AlgorithmIdentifier(oid, ASN1.Null.Instance);

            // проверить указание
            if (oid == "1.2.643.7.1.1.2.3") 
                return new ASN1.ISO.AlgorithmIdentifier(oid, ASN1.Null.Instance);

            // проверить указание
            if (oid == "1.2.643.7.1.1.3.3")
                return new ASN1.ISO.AlgorithmIdentifier(oid, ASN1.Null.Instance);

            // проверить указание
            if (oid == "1.2.643.2.2.22") { 
            
                // The MAC parameters always carry eight zero bytes as their octet string, unlike
                // the cipher case further down, which fills eight bytes from rand on every call.
                ASN1.OctetString original = new ASN1.OctetString(new byte[8]); 
                // Both this MAC entry and the cipher entry name the same parameter set; keep them
                // in step if one changes.
                ASN1.IEncodable parms = new ASN1.GOST.NortaVio.CipherParameters(
                    original, new ASN1.ObjectIdentifier("1.2.643.7.1.2.5.1.1")
                );
                // rand is not used on this path, so the result depends only on oid.
                return new ASN1.ISO.AlgorithmIdentifier(oid, parms);
            }

            // проверить указание
            if (oid == "1.2.643.7.1.1.4.2")
                return new ASN1.ISO.AlgorithmIdentifier(oid, ASN1.Null.Instance);

            // проверить указание
            if (oid == "1.2.643.2.2.21")
            { 
                // сгенерировать синхропосылку
                byte[] iv = new byte[8]; Generate(rand, iv, 0, iv.Length);

                // закодировать синхропосылку
                ASN1.IEncodable parms = new ASN1.GOST.NortaVio.CipherParameters(
                    new ASN1.OctetString(iv), new ASN1.ObjectIdentifier("1.2.643.7.1.2.5.1.1")
                );
                // закодировать параметры алгоритма
                return new ASN1.ISO.AlgorithmIdentifier(oid, parms);
            }

            // проверить указание (ключевание с диверсификацией)
            if (oid == "1.2.643.2.2.13.1")
            { 
                // сгенерировать UKM
                byte[] ukm = new byte[8]; Generate(rand, ukm, 0, ukm.Length);

                // закодировать параметры алгоритма
                return new ASN1.ISO.AlgorithmIdentifier(oid, new ASN1.GOST.NortaVio.KeyWrapParameters(
                    new ASN1.ObjectIdentifier("1.2.643.7.1.2.5.1.1"), new ASN1.OctetString(ukm)
                ));
            }

            // проверить указание (согласование ключей с параметрами ключевания)
            if (oid == "1.2.643.7.1.1.6.2")
                return new ASN1.ISO.AlgorithmIdentifier(oid, KeyWrapParameters(rand));

            // параметры по умолчанию
            return base.AlgorithmParameters(oid, rand);
        }
        #endregion

        #region Параметры ключей

        // параметры по умолчанию для заданного типа ключа
        public override ASN1.ISO.AlgorithmIdentifier KeyParameters(string oid, KeyUsage keyUsage)
        {
            // проверить указание
            if (oid != "1.2.643.7.1.1.1.2") 
                throw new NotSupportedException();

            // проверить указание
            if ((keyUsage & (KeyUsage.digitalSignature | KeyUsage.certificateSignature | KeyUsage.crlSignature)) != 0)
            {
                // указать параметры открытого ключа (с фиксированным для шифрования хэшем)
                ASN1.ObjectIdentifier curveID  = new ASN1.ObjectIdentifier("1.2.643.7.1.2.1.2.1");
                // The signing branch stores the same 512-bit digest identifier as the key-exchange
                // branch and HashOID.
                ASN1.ObjectIdentifier digestID = new ASN1.ObjectIdentifier("1.2.643.7.1.1.2.3");
                // cipherID is built here but not passed on: PublicKeyParameters receives null in
                // its place, so only the curve and digest reach the encoding.
                ASN1.ObjectIdentifier cipherID = new ASN1.ObjectIdentifier("1.2.643.7.1.2.5.1.1");
                // закодировать параметры ключа по умолчанию
                ASN1.IEncodable parms = new ASN1.GOST.NortaVio.PublicKeyParameters(curveID, digestID, null);
                // A key usage that includes any signature flag takes this branch even if
                // encipherment or agreement flags are also set.
                return new ASN1.ISO.AlgorithmIdentifier(oid, parms);
            }
            // проверить указание
            else if ((keyUsage & (KeyUsage.keyEncipherment | KeyUsage.keyAgreement)) != 0)
            {
                // указать параметры открытого ключа (с фиксированным для подписи хэшем)
                ASN1.ObjectIdentifier curveID  = new ASN1.ObjectIdentifier("1.2.643.7.1.2.1.2.1");
                // The key-exchange branch records the same digest identifier that HashOID returns,
                // so the two must change together.
                ASN1.ObjectIdentifier digestID = new ASN1.ObjectIdentifier("1.2.643.7.1.1.2.3");
                ASN1.ObjectIdentifier cipherID = new ASN1.ObjectIdentifier("1.2.643.7.1.2.5.1.1"); 
                // закодировать параметры ключа по умолчанию
                ASN1.IEncodable parms = new ASN1.GOST.NortaVio.PublicKeyParameters(curveID, digestID, null);
                // Reached only when no signature flag is set; usages with none of the five listed
                // flags throw below.
                return new ASN1.ISO.AlgorithmIdentifier(oid, parms);
            }
            // недопустимый режим
            else throw new NotSupportedException();
        }
        #endregion

        #region Контрольная сумма
        /// <summary>
        /// Must match the digest used for key-exchange keys in KeyParameters.
        /// </summary>
        protected override string HashOID { get { return "1.2.643.7.1.1.2.3"; }}
        #endregion

        #region Механизмы HMAC и ключевания

        // имя алгоритма вычисления имитовставки
        protected override string MacOID { get { return "1.2.643.2.2.22"; }}

        // имя алгоритма HMAC
        protected override string HMacOID { get { return "1.2.643.7.1.1.4.2"; }}
        #endregion

        #region Шифрование ГОСТ 28147-89
        // имя алгоритма шифрования
        protected override string CipherOID { get { return "1.2.643.2.2.21"; }}

        // имя алгоритма ключевания
        protected override string KeyWrapOID { get { return "1.2.643.2.2.13.1"; }}
        #endregion

        #region Подпись ГОСТ Р 34.10-2012 (512 бит)
        /// <summary>
        /// For the 512-bit key identifier this returns the key identifier itself rather than a
        /// separate digest identifier; any other identifier is resolved by the base class.
        /// </summary>
        protected override string GetSignHashOID(string oid)
        {
            // проверить аргумент
            if (oid == "1.2.643.7.1.1.1.2")
                return "1.2.643.7.1.1.1.2";
            // старый алгоритм
            return base.GetSignHashOID(oid);
        }

        // соответствующий алгоритм подписи ГОСТ Р 2012 (512 бит)
        protected override string GetSignOID(string oid)
        {
            // проверить аргумент
            if (oid == "1.2.643.7.1.1.1.2") 
                return "1.2.643.7.1.1.3.3";
            // старый алгоритм
            return base.GetSignOID(oid);
        }
        #endregion

        #region Асимметричный обмен ГОСТ Р 34.10-2012 (512 бит)
        /// <summary>
        /// The transport identifier is the key identifier itself; callers that expect a distinct
        /// transport identifier get the key identifier back for 512-bit keys.
        /// </summary>
        protected override string GetTransportOID(string oid)
        {
            // проверить аргумент
            if (oid == "1.2.643.7.1.1.1.2")
                return "1.2.643.7.1.1.1.2";
            // старый алгоритм
            return base.GetTransportOID(oid);
        }
        #endregion

        #region Согласование ключей ГОСТ Р 34.10-2012 (512 бит)

        // соответствующий алгоритм согласования ключей
        protected override string GetAgreementOID(string oid)
        {
            // проверить аргумент
            if (oid == "1.2.643.7.1.1.1.2") 
                return "1.2.643.7.1.1.6.2";
            // старый алгоритм
            return base.GetAgreementOID(oid);
        }
        #endregion
    }
}
