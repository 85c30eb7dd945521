using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using String = System.String;
using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    #region Culture

    /// <summary>
    /// Криптографические алгоритмы.
    /// </summary>
    public abstract class Culture : ICulture
    {
        /// <summary>
        /// Параметры ключа.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма ключа.</param>
        /// <param name="keyUsage">Способ использования ключа.</param>
        /// <returns>Параметры ключа.</returns>
        public abstract AlgorithmIdentifier KeyParameters(string oid, KeyUsage keyUsage);

        /// <summary>
        /// Сгенерировать случайные данные.
        /// </summary>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <param name="data">Буфер для данных.</param>
        /// <param name="off">Смещение в буфере.</param>
        /// <param name="len">Размер данных.</param>
        protected void Generate(IRand rand, byte[] data, int off, int len)
        {
            // сгенерировать случайные данные
            if (rand != null) rand.Generate(data, off, len);
        }

        /// <summary>
        /// Параметры по умолчанию для алгоритма хэширования.
        /// </summary>
        public virtual AlgorithmIdentifier HashParameters(IRand rand)
        {
            // A null OID means this culture defines no default hash. Returning null here keeps the
            // OID away from AlgorithmParameters, which throws NotSupportedException for any
            // identifier it does not recognise. Callers such as SignData pass the result on as the
            // digest algorithm.
            string oid = HashOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры по умолчанию для алгоритма вычисления значения защитной функции.
        /// </summary>
        public virtual AlgorithmIdentifier MacParameters(IRand rand)
        {
            // A null MAC OID yields null parameters rather than an exception. PasswordBasedMac and
            // PBMAC1 embed this result directly in their parameter structures.
            string oid = MacOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры по умолчанию для алгоритма вычисления ключа HMAC.
        /// </summary>
        public virtual AlgorithmIdentifier HMacParameters(IRand rand)
        {
            // The HMAC parameters become the PRF of PBKDF2. A null result here is passed into
            // PBKDF2Parameter as is.
            string oid = HMacOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры по умолчанию для алгоритма шифрования.
        /// </summary>
        public virtual AlgorithmIdentifier CipherParameters(IRand rand)
        {
            // The content cipher default is used for EnvelopedData content, for PBES2 and for key
            // wrapping. With the base null CipherOID, all three receive null.
            string oid = CipherOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры по умолчанию шифрования ключа на пароле.
        /// </summary>
        public virtual AlgorithmIdentifier PasswordParameters(IRand rand)
        {
            // Returning null here is the switch that makes Encrypt with a password choose the
            // EnvelopedData path.
            string oid = PasswordOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры по умолчанию для алгоритма вычисления ключа.
        /// </summary>
        public virtual AlgorithmIdentifier KeyDeriveParameters(IRand rand)
        {
            // This value is used both by PBES2 and by PBMAC1. Changing KeyDeriveOID affects
            // password encryption and password MAC together.
            string oid = KeyDeriveOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры по умолчанию для алгоритма иммитозащиты ключа.
        /// </summary>
        public virtual AlgorithmIdentifier KeyWrapParameters(IRand rand)
        {
            // This value is consumed only on the EnvelopedData password path, which is reached
            // when PasswordParameters returns null.
            string oid = KeyWrapOID; if (oid == null) return null;
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры для алгоритма симметричного шифрования данных.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма шифрования.</param>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <returns>Параметры алгоритма.</returns> 
        public virtual AlgorithmIdentifier CipherParameters(String oid, IRand rand)
        {
            // определить идентификатор алгоритма симметричного шифрования
            oid = GetCipherOID(oid); if (oid == null) return null;

            // получить параметры шифрования 
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры для алгоритма электронной подписи.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма подписи.</param>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <returns>Параметры алгоритма.</returns>   
        public virtual AlgorithmIdentifier SignHashParameters(string oid, IRand rand)
        {
            // определить подписываемое значение
            oid = GetSignHashOID(oid); if (oid == null) return null;

            // получить параметры шифрования
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры для алгоритма электронной подписи.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма подписи.</param>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <returns>Параметры алгоритма.</returns>        
        public virtual AlgorithmIdentifier SignParameters(string oid, IRand rand)
        {
            // определить подписываемое значение
            oid = GetSignOID(oid); if (oid == null) return null;

            // получить параметры шифрования
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры для алгоритма переноса ключа.
        /// </summary>
        /// <param name="oid"> идентификатор алгоритма переноса.</param>
        /// <param name="rand">генератор случайных данных.</param>
        /// <returns>Параметры алгоритма</returns>
        public virtual AlgorithmIdentifier TransportParameters(String oid, IRand rand)
        {
            // определить идентификатор алгоритма обмена
            oid = GetTransportOID(oid); if (oid == null) return null;

            // получить параметры обмена ключей
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры для алгоритма согласования ключа.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма согласования</param>
        /// <param name="rand">Генератор случайных данных</param>
        /// <returns>Параметры алгоритма согласования</returns>
        public virtual AlgorithmIdentifier AgreementParameters(String oid, IRand rand)
        {
            // определить идентификатор алгоритма согласования
            oid = GetAgreementOID(oid); if (oid == null) return null;

            // получить параметры согласования ключей
            return AlgorithmParameters(oid, rand);
        }

        /// <summary>
        /// Параметры алгоритма по умолчанию.
        /// </summary>
        public virtual AlgorithmIdentifier AlgorithmParameters(string oid, IRand rand)
        {
            // для алгоритма PasswordBasedMac
            if (oid == "1.2.840.113533.7.66.13")
            {
                // определить случайные данные
                byte[] iv = new byte[32]; Generate(rand, iv, 0, iv.Length);

                // параметры HMAC идентификатора
                PBMParameter py = new PBMParameter(new OctetString(iv), HashParameters(rand), new Integer(2000), MacParameters(rand));

                // параметры алгоритма
                return new AlgorithmIdentifier(oid, py); 
            }

            // для алгоритма PBMAC1
            if (oid == "1.2.840.113549.1.5.14") // PBMAC1
            {
                // параметры PBMAC идентификатора
                AlgorithmIdentifier pk  = KeyDeriveParameters(rand);

                // параметры PBMAC идентификатора
                PBMAC1Parameter pm = new PBMAC1Parameter(pk, MacParameters(rand));

                // параметры алгоритма
                return new AlgorithmIdentifier(oid, pm);
            }

            // для алгоритма PBES2
            if (oid == "1.2.840.113549.1.5.13") // PBES2
            {
                // параметры PBES идентификатора
                AlgorithmIdentifier pk  = KeyDeriveParameters(rand);

                // параметры PBES идентификатора
                AlgorithmIdentifier ap  = CipherParameters(rand);

                // параметры PBES идентификатора
                PBES2Parameter pb = new PBES2Parameter(pk, ap);

                // параметры алгоритма
                return new AlgorithmIdentifier(oid, pb); 
            }

            // для алгоритма PBKDF2
            if (oid == "1.2.840.113549.1.5.12") // PBKDF2
            {
                // определить параметры HMAC
                AlgorithmIdentifier ph  = HMacParameters(rand);
                
                // определить случайные данные
                byte[] salt = new byte[32]; Generate(rand, salt, 0, salt.Length);
                
                // параметры PBKDF2 идентификатора
                PBKDF2Parameter px = new PBKDF2Parameter(new OctetString(salt), new Integer(2000), new Integer(32), ph);

                // параметры алгоритма
                return new AlgorithmIdentifier(oid, px);
            }

            // имитозащита ключа
            if (oid == "1.2.840.113549.1.9.16.3.9")
            {
                // параметры обоечного шифрования
                AlgorithmIdentifier ap = CipherParameters(rand);

                // параметры алгоритма имитозащиты
                return new AlgorithmIdentifier(oid, ap);
            }

            // неизвестный алгоритм
            throw new NotSupportedException();
        }

        /// <summary>
        /// Кодировать пароль.
        /// </summary>
        /// <param name="password">Пароль.</param>
        /// <returns>Двоичное представление пароля.</returns>
        public virtual IKey EncodePassword(String password)
        {
            // The password is encoded as UTF-8 without a terminator or normalisation. For example,
            // six Cyrillic letters become 12 bytes while six ASCII letters become 6 bytes, so the
            // same text typed in a different normalisation form gives a different key. A null
            // password makes GetBytes throw ArgumentNullException.
            return Key.FromBinary(System.Text.Encoding.UTF8.GetBytes(password));
        }

        /// <summary>
        /// Алгоритм PBMAC1 на паролях PKCS'12.
        /// </summary>
        /// <param name="hashAlgorithm">
        /// Алгоритм хэширования.
        /// </param>
        /// <param name="salt">
        /// Случайное значение.
        /// </param>
        /// <param name="iterations">
        /// Число повторений алгоритма.
        /// </param>
        /// <returns>
        /// Алгоритм вычисления кода аутентификации сообщения.
        /// </returns>
        public virtual IMac GetPBMACPKCS12(IHash hashAlgorithm,
            byte[]        salt, int iterations)
        {
            // The same hash instance serves both the key derivation and the HMAC. Salt and
            // iterations go only to the derivation step; the HMAC receives the derived key.
            return new PBMAC1(
                new PBKDF_TC26(hashAlgorithm, salt, iterations),
                new HMAC(hashAlgorithm)
            );
        }

        #region CMS

        /// <summary>
        /// Зашифровать данные по алгоритму CMS-EnvelopedData.
        /// </summary>
        /// <param name="factory">Фабрика алгоритмов.</param>
        /// <param name="culture">Набор алгоритмов.</param>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <param name="certificate">Сертификат получателя.</param>
        /// <param name="dataType">Идентификатор типа данных.</param>
        /// <param name="data">Данные.</param>
        /// <param name="attributes">Доавлямые атрибуты.</param>
        /// <returns>Защищенные данные.</returns>
        public static ContentInfo Encrypt(IFactory factory, ICulture culture, IRand rand,
            Certificate certificate, string dataType, byte[] data, Attributes attributes)
        {
            // определить идентификатор алгоритма обмена ключами
            string oid = certificate.PublicKeyInfo.Algorithm.Algorithm.Value;

            // определить алгоритм обмена
            AlgorithmIdentifier ta = culture.TransportParameters(oid, rand);

            // определить алгоритм шифрования
            AlgorithmIdentifier ea = culture.CipherParameters(rand);

            // зашифровать данные
            EnvelopedData data1 = CMS.Encrypt(factory, rand, certificate, ea, ta, dataType, data, attributes);

            // вернуть значение
            return new ContentInfo("1.2.840.113549.1.7.3", data1); 
        }

        /// <summary>
        /// Зашифровать данные по алгоритму CMS-EnvelopedData.
        /// </summary>
        /// <param name="factory">Фабрика алгоритмов.</param>
        /// <param name="culture">Набор алгоритмов.</param>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="dataType">Идентификатор типа данных.</param>
        /// <param name="data">Данные.</param>
        /// <param name="attributes">Доавлямые атрибуты.</param>
        /// <returns>Защищенные данные.</returns>
        public static ContentInfo Encrypt(IFactory factory, ICulture culture, IRand rand,
            IKey password, string dataType, byte[] data, Attributes attributes)
        {
            // определить алгоритм шифрования на пароле
            AlgorithmIdentifier pp = culture.PasswordParameters(rand);
            // A non-null PasswordOID selects CMS EncryptedData (version 0), where the content is
            // encrypted directly under the password. If a subclass returns null for PasswordOID,
            // the else branch builds EnvelopedData with password-based recipient info instead: a
            // derived key wraps a content key. Both branches take their defaults from the same
            // culture, so overriding any one OID changes the output.
            if (pp != null)
            {
                // зашифровать данные
                EncryptedContentInfo contentInfo = CMS.Encrypt(factory, password, pp, dataType, data);

                // закодировать данные
                EncryptedData encryptedData = new EncryptedData(new Integer(0), contentInfo, attributes);

                // вернуть значение
                return new ContentInfo("1.2.840.113549.1.7.6", encryptedData);
            }
            else
            {
                // определить параметры вычисления ключа
                AlgorithmIdentifier dp = culture.KeyDeriveParameters(rand);

                // определить параметры иммитозащиты
                AlgorithmIdentifier wp = culture.KeyWrapParameters(rand);

                // определить параметры шифрования
                AlgorithmIdentifier ep = culture.CipherParameters(rand);

                // зашифровать данные
                EnvelopedData data1 = CMS.Encrypt(factory, rand, password, ep, dp, wp, dataType, data, attributes);

                // вернуть значение
                return new ContentInfo("1.2.840.113549.1.7.3", data1);
            }
        }

        /// <summary>
        /// Подписать данные по алгоритму CMS-SignedData.
        /// </summary>
        /// <param name="factory">Фабрика алгоритмов.</param>
        /// <param name="culture">Набор алгоритмов.</param>
        /// <param name="rand">Генератор случайных данных.</param>
        /// <param name="privateKey">Закрытый ключ подписи.</param>
        /// <param name="certificate">Сертификат подписи.</param>
        /// <param name="dataType">Идентификатор типа данных.</param>
        /// <param name="data">Данные.</param>
        /// <returns>Защищенные данные.</returns>
        public static ContentInfo SignData(IFactory factory, ICulture culture, IRand rand,
            IPrivateKey privateKey, Certificate certificate, string dataType, byte[] data)
        {
            // определить идентификатор алгоритма открытого ключа
            string oid = certificate.PublicKeyInfo.Algorithm.Algorithm.Value;

            // определить алгоритм подписи
            AlgorithmIdentifier sa = culture.SignParameters(oid, rand);

            // определить алгоритм хэширования
            AlgorithmIdentifier xa = culture.HashParameters(rand);

            // подписать данные
            SignedData data1 = CMS.SignData(factory, rand, privateKey, certificate, xa, sa, dataType, data, null, null);

            // закодировать данные
            return new ContentInfo("1.2.840.113549.1.7.2", data1); 
        }
        #endregion

        /// <summary>
        /// Идентификатор алгоритма хэширования.
        /// </summary>
        protected virtual String HashOID
        {
            // Null means no default digest. Subclasses that sign data must override this, because
            // SignData passes the result of HashParameters unchanged.
            get { return null; }
        }


        /// <summary>
        /// Идентификатор алгоритма вычисления значения защитной функции.
        /// </summary>
        protected virtual String MacOID
        {
            // MAC defaults to the HMAC identifier. Overriding only HMacOID therefore also changes
            // MacParameters, and with it the MAC chosen inside the PasswordBasedMac and PBMAC1
            // branches of AlgorithmParameters. To decouple the two, override MacOID separately.
            get { return HMacOID; }
        }

        /// <summary>
        /// Идентификатор алгоритма вычисления значения защитной функции.
        /// </summary>
        protected virtual String HMacOID
        {
            // Null means no default HMAC. This also nulls MacOID unless MacOID is overridden
            // separately.
            get { return null; }
        }

        /// <summary>
        /// Идентификатор алгоритма шифрования.
        /// </summary>
        protected virtual String CipherOID
        {
            // Null means no default content cipher. Certificate encryption, PBES2 and key wrap all
            // depend on a subclass override.
            get { return null; }
        }

        /// <summary>
        /// Идентификатор алгоритма шифрования ключа на пароле.
        /// </summary>
        protected virtual String PasswordOID
        {
            // PBES2 resolves in AlgorithmParameters to KeyDeriveParameters plus CipherParameters.
            // Each call draws a new 32-byte PBKDF2 salt from rand, so two password encryptions
            // never share a salt while rand is supplied. The cipher part comes from CipherOID,
            // which is null here, so a subclass supplies it.
            get { return "1.2.840.113549.1.5.13"; } // PBES2
        }

        /// <summary>
        /// Идентификатор алгоритма вычисления ключей шифрования.
        /// </summary>
        protected virtual String KeyDeriveOID
        {
            // PBKDF2 resolves to a fresh 32-byte salt, 2000 iterations, a 32-byte derived key and
            // the HMAC from HMacParameters. For example, one call yields salt length 32, iteration
            // count 2000 and key length 32, with the PRF taken from HMacOID.
            get { return "1.2.840.113549.1.5.12"; } // PBKDF2
        }

        /// <summary>
        /// Идентификатор алгоритма имитозащиты ключа.
        /// </summary>
        protected virtual String KeyWrapOID
        {
            // The key-wrap branch of AlgorithmParameters embeds CipherParameters as its inner
            // algorithm. The wrap algorithm therefore always follows whatever CipherOID the
            // subclass defines, and changing CipherOID changes both content encryption and key
            // wrapping.
            get { return "1.2.840.113549.1.9.16.3.9"; } // RFC 3211
        }

        /// <summary>
        /// Определить идентификатор алгоритма симметричного шифрования.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма шифрования.</param>
        /// <returns>Идентификатор алгоритма симметричного шифрования.</returns>
        protected virtual String GetCipherOID(String oid)
        {
            // для алгоритмов, определяемых открытым ключом
            return null;
        }

        /// <summary>
        /// Определить идентификатор подписываемых значений.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма подписи.</param>
        /// <returns>Идентификатор подписываемых значений.</returns>
        protected virtual String GetSignHashOID(String oid)
        {
            // для алгоритмов, определяемых открытым ключом
            return null;
        }

        /// <summary>
        /// Определить идентификатор алгоритма подписи.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма.</param>
        /// <returns>Идентификатор алгоритма подписи.</returns>
        protected virtual String GetSignOID(String oid)
        {
            // для алгоритмов, определяемых открытым ключом
            return null;
        }

        /// <summary>
        /// Определить идентификатор алгоритма распределения ключа.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма обмена.</param>
        /// <returns>Идентификатор алгоритма распределения ключа.</returns>
        protected virtual String GetTransportOID(String oid)
        {
            // для алгоритмов, определяемых открытым ключом
            return null;
        }

        /// <summary>
        /// Определить идентификатор алгоритма согласования ключа.
        /// </summary>
        /// <param name="oid">Идентификатор алгоритма согласования.</param>
        /// <returns>Идентификатор алгоритма согласования ключа.</returns>
        protected virtual String GetAgreementOID(String oid)
        {
            // Null means no agreement algorithm, so AgreementParameters returns null for every key
            // OID unless a subclass maps it.
            return null; // для алгоритмов, определяемых открытым ключом
        }
        #region Declaring

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected Culture() { }
        #endregion
    }
    #endregion
}
