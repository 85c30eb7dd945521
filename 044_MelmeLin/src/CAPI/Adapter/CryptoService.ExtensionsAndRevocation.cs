/*
 * Converts certificate extensions between the project's model objects and ASN.1 structures, in
 * both directions, and adds helpers for attribute encodings, revocation lists and password
 * encryption. For encoding, ConvertExtensions checks each model item's runtime type and builds an
 * Extension for it. For decoding, GetCertificateExtensions parses a certificate and re-encodes its
 * extension list. It then passes that list to GetCertificateExtensionsFromEncoded, which
 * dispatches on each OID and hands template extensions to GetTemplateNameExtension and
 * GetTemplateInformationExtension. GetRevocationListFromSignedData reads the first CRL in a
 * signed-data message, and GetRevocationReason maps each entry's reason code. The only shared
 * state is the static logger.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKIX.CE;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PKCS11;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using Aladdin.SecureLogon;
using SYRERIX.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CryptographicAttributeObject = System.Security.Cryptography.CryptographicAttributeObject;
using CryptographicAttributeObjectCollection = System.Security.Cryptography.CryptographicAttributeObjectCollection;
using ASN1 = Aladdin.ASN1;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.CAPI.Adapter
{
    public partial class CryptoService : ServiceBase, ICryptoServiceExt
    {
        /// <summary>
        /// Static logger shared by all instances; in the code here it only reports a signed message
        /// that has no usable CRL.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("CryptoCore");

        #region Convert certificate extensions

        /// <summary>
        /// Checks each item's runtime type in a fixed order; an item whose type matches no branch
        /// is dropped without error, so the result can be shorter than the input. Output keeps
        /// input order. A null array throws on the foreach, and an empty array yields an empty
        /// result.
        /// </summary>
        internal static ASN1.ISO.PKIX.Extension[] ConvertExtensions(Common.Crypto.CertificateExtension[] certificateExtensions)
        {
            var result = new List<ASN1.ISO.PKIX.Extension>();

            foreach( var extension in certificateExtensions )
            {
                // Criticality is converted once per item, and every branch except key usage passes
                // this value through.
                var bCritical = extension.Critical ? Aladdin.ASN1.Boolean.True : Aladdin.ASN1.Boolean.False;

                if ( extension is Common.Crypto.TemplateNameExtension )
                {
                    string tempName = ((Common.Crypto.TemplateNameExtension)extension).TemplateName;
                    // The template name is written as a BMPString, i.e. UTF-16 big-endian bytes,
                    // which is the BMPString branch GetTemplateNameExtension reads back. For
                    // example, "User" becomes the 8 content bytes 00 55 00 73 00 65 00 72.
                    ASN1.ISO.PKIX.Extension ex = new ASN1.ISO.PKIX.Extension(
                        extension.Oid,
                        bCritical,
                        Encodable.Encode(Tag.BMPString, PC.Primitive, System.Text.Encoding.BigEndianUnicode.GetBytes(tempName)));
                    result.Add(ex);
                }
                else if ( extension is Common.Crypto.KeyUsageExtension )
                {
                    // The model flag value is cast straight to the library KeyUsage, so both enums
                    // must share bit values; the decoder casts back the same way.
                    Aladdin.CAPI.KeyUsage keyUsage = (Aladdin.CAPI.KeyUsage)(extension as Common.Crypto.KeyUsageExtension).KeyUsage;
                    ASN1.ISO.PKIX.Extension ex = new ASN1.ISO.PKIX.Extension(
                        "2.5.29.15",
                        new Aladdin.ASN1.Boolean(true),
                        new BitFlags(keyUsage));
                    result.Add(ex);
                }
                else if ( extension is Common.Crypto.EnhancedKeyUsageExtension )
                {
                    // Each OID string becomes an ObjectIdentifier; an empty Oids list produces an
                    // empty ExtKeyUsageSyntax.
                    var encodedOids = ((Common.Crypto.EnhancedKeyUsageExtension)extension).Oids.Select(oid => new ObjectIdentifier(oid)).ToArray();
                    ASN1.ISO.PKIX.Extension ex = new ASN1.ISO.PKIX.Extension(
                        extension.Oid,
                        bCritical,
                        new ExtKeyUsageSyntax(encodedOids));
                    result.Add(ex);

                }
                else if ( extension is Common.Crypto.CertificatePoliciesExtention )
                {
                    // Each policy OID gets an empty qualifier set, so no qualifiers are emitted;
                    // the decoder likewise reads only the identifiers.
                    PolicyInformation[] policies = ((Common.Crypto.CertificatePoliciesExtention)extension).Oids.Select(oid => new PolicyInformation(oid,
                        new PolicyQualifierInfos(new PolicyQualifierInfo[0]))).ToArray();
                    ASN1.ISO.PKIX.Extension ex = new ASN1.ISO.PKIX.Extension(
                        extension.Oid,
                        bCritical,
                        new CertificatePolicies(policies));
                    result.Add(ex);
                }
                else if ( extension is Common.Crypto.SubjectSignToolExtension )
                {
                    string toolName = (extension as Common.Crypto.SubjectSignToolExtension).ToolName;
                    // The tool name is written as a UTF8String, the type the 1.2.643.100.111
                    // branch of the decoder reads.
                    ASN1.ISO.PKIX.Extension ex = new ASN1.ISO.PKIX.Extension(
                        extension.Oid,
                        bCritical,
                        new UTF8String(toolName));
                    result.Add(ex);
                }
                else if ( extension is Common.Crypto.SubjectAlternativeNamesExtension )
                {
                    Common.Crypto.SubjectAlternativeNamesExtension extensions =
                        extension as Common.Crypto.SubjectAlternativeNamesExtension;

                    // With null or zero names, no extension is added at all, rather than an empty
                    // GeneralNames.
                    if( extensions.Names != null &&  extensions.Names.Length != 0)
                    {
                        List<IEncodable> altNames = new List<IEncodable>();
                        foreach ( Common.Crypto.AlternativeName other in extensions.Names )
                        {
                            // The enum value of the name type is used directly as the
                            // context-specific tag number in the OtherName and default branches.
                            // The decoder casts tag numbers back the same way, so enum values must
                            // equal the GeneralName choice tags.
                            Common.Crypto.AlternativeNameType t = other.NameType;

                            switch ( t )
                            {
                                case Common.Crypto.AlternativeNameType.OtherName:
                                    // If an item reports OtherName but is not an OtherName
                                    // instance, otherName is null and reading TypeID on the next
                                    // line throws NullReferenceException.
                                    Common.Crypto.OtherName otherName = other as Common.Crypto.OtherName;
                                    // Produces a constructed context tag whose content is the
                                    // AnotherName contents: the type OID, plus the value wrapped
                                    // as a UTF8String.
                                    IEncodable namepart = Encodable.Encode(
                                        new Tag( Class.ContextSpecific, (int)other.NameType ),
                                        PC.Constructed,
                                        new AnotherName( otherName.TypeID, new UTF8String( otherName.Value ) ).Content );
                                    altNames.Add(namepart);
                                    break;
                                case Common.Crypto.AlternativeNameType.UserID:
                                    // UserID has no GeneralName tag of its own. It is emitted as
                                    // an otherName in slot [0] with OID 1.3.6.1.4.1.311.20.2.3 and
                                    // a UTF8String value, and the decoder maps that OID back to
                                    // UserID.
                                    IEncodable userSamName = Encodable.Encode(
                                        new Tag( Class.ContextSpecific, 0 ),
                                        PC.Constructed,
                                        new AnotherName( "1.3.6.1.4.1.311.20.2.3", new UTF8String( other.Value ) ).Content );
                                    altNames.Add(userSamName);
                                    break;
                                case Common.Crypto.AlternativeNameType.DirectoryName:
                                    Common.Crypto.DirectoryName directoryName = other as Common.Crypto.DirectoryName;
                                    // A DirectoryName type on an object that is not a
                                    // DirectoryName throws, instead of writing an entry with no
                                    // components.
                                    if ( directoryName != null )
                                    {
                                        // The components are joined into one path string, encoded
                                        // by the library as a distinguished name, and then wrapped
                                        // in context tag [4] as a constructed element.
                                        IEncodable encodedComponents = Aladdin.CAPI.PKI.EncodeDistinguishedName(new Common.DistinguishedName( directoryName.Components ).GetWholePath());
                                        IEncodable directoryNameAsIEnc = Encodable.Encode(Tag.Context(4), PC.Constructed, new RelativeDistinguishedNames(encodedComponents).Encoded);
                                        altNames.Add(directoryNameAsIEnc);
                                    }
                                    else throw new Exception("Invalid AlternativeName structure: DirectoryName");
                                    break;
                                default:
                                    // All other types are written as primitive context tags
                                    // carrying IA5String content bytes, with the tag number taken
                                    // from the enum value.
                                    IEncodable otherNamepart = Encodable.Encode(
                                        new Tag( Class.ContextSpecific, (int)other.NameType ),
                                        PC.Primitive,
                                        new IA5String( other.Value ).Content );
                                    altNames.Add(otherNamepart);
                                    break;
                            }
                        }
                        // Names keep their input order, and the extension uses the model's own Oid
                        // and criticality.
                        GeneralNames generalNames = new GeneralNames(altNames.ToArray());
                        Extension ex = new Extension(extension.Oid, bCritical, generalNames);
                        result.Add(ex);
                    }                    
                }
            }
            return result.ToArray();
        }
        #endregion 

        #region Get extension from raw data

        /// <summary>
        /// Decodes a DER Extensions sequence and dispatches on each extension's OID string.
        /// Extensions with any other OID are skipped, so the output may hold fewer items than the
        /// input. Each recognised extension becomes one model object, in input order.
        /// </summary>
        public static Common.Crypto.CertificateExtension[] GetCertificateExtensionsFromEncoded(byte[] encodedExtensions)
        {
            var result = new List<Common.Crypto.CertificateExtension>();

            foreach( Extension ext in new Extensions( Encodable.Decode( encodedExtensions ) ) )
            {
                if (ext.ExtnID.Value == "2.5.29.17") // Subject alt name
                {
                    IEncodable extVal = ext.ExtnValue;
                    List<Common.Crypto.AlternativeName> altNames = new List<Common.Crypto.AlternativeName>();
                    // GeneralNames wraps the extension value, and its entries are read by index.
                    GeneralNames generalSeq = new GeneralNames(extVal);
                    for (int i = 0; i < generalSeq.Length; i++)
                    {
                        var enc = generalSeq[i];

                        // Only context-specific entries are considered; entries of any other class
                        // are skipped.
                        if( enc.Tag.Class == Class.ContextSpecific )
                        {
                            // The tag number is cast to the name type. Numbers with no case below
                            // fall through the switch and are dropped.
                            switch( (Common.Crypto.AlternativeNameType)enc.Tag.Type )
                            {
                                case Common.Crypto.AlternativeNameType.RFC822Name:
                                case Common.Crypto.AlternativeNameType.DNSName:
                                case Common.Crypto.AlternativeNameType.URI:
                                    // These three choices are primitive IA5 strings, so the tagged
                                    // element is read directly as an IA5String.
                                    var ia5 = new IA5String( enc );
                                    var ext1 = new Common.Crypto.AlternativeName
                                    {
                                        NameType = (Common.Crypto.AlternativeNameType)enc.Tag.Type, Value = ia5.Value
                                    };
                                    altNames.Add( ext1 );
                                    break;
                                case Common.Crypto.AlternativeNameType.OtherName:
                                    var otherName = new AnotherName(enc);
                                    // An otherName is kept only when its type OID matches,
                                    // case-insensitively, and it becomes a UserID. Any other
                                    // otherName is dropped, so an OtherName that ConvertExtensions
                                    // wrote with a different TypeID does not come back.
                                    if( otherName.TypeId.Value.Equals("1.3.6.1.4.1.311.20.2.3",StringComparison.InvariantCultureIgnoreCase) )
                                    {
                                        var us = new UTF8String(otherName.Value);
                                        var extUserId = new Common.Crypto.AlternativeName
                                                       {
                                                           NameType = Common.Crypto.AlternativeNameType.UserID,
                                                           Value = us.Value
                                                       };
                                        altNames.Add( extUserId );
                                        break;
                                    }
                                    break;
                                case Common.Crypto.AlternativeNameType.DirectoryName:
                                    // enc.Content is the Name encoding inside the [4] wrapper. It
                                    // passes through X500DistinguishedName.Name, a string form,
                                    // and is then split into components by the project's
                                    // DistinguishedName.
                                    var directoryName = new Common.DistinguishedName(new X500DistinguishedName(enc.Content).Name);
                                    var ext2 = new Common.Crypto.DirectoryName { Components = directoryName.Components};
                                    altNames.Add( ext2 );
                                    break;
                            }
                        }
                    }
                    // The extension is added even when no name passed the filters, leaving an
                    // empty Names array.
                    var cert = new Common.Crypto.SubjectAlternativeNamesExtension();
                    cert.Names = altNames.ToArray();
                    cert.Critical = ext.Critical.Value;
                    result.Add( cert );
                }
                else if ( ext.ExtnID.Value == "1.2.643.100.111" ) // Subject Sign Tool Extension
                {
                    // The value is read as a UTF8String, the form ConvertExtensions writes for the
                    // tool name.
                    UTF8String utf8 = new UTF8String( ext.ExtnValue );
                    Common.Crypto.SubjectSignToolExtension certExtention = new Common.Crypto.SubjectSignToolExtension
                    {
                        ToolName = utf8.Value,
                        Critical = ext.Critical.Value
                    };
                    result.Add( certExtention );
                }
                else if ( ext.ExtnID.Value == "2.5.29.32" ) // CertificatePolicies
                {
                    // Only each PolicyInformation's identifier is kept; qualifiers are discarded.
                    Sequence<PolicyInformation> policies = new Sequence<PolicyInformation>( ext.ExtnValue );
                    Common.Crypto.CertificatePoliciesExtention certExtention = new Common.Crypto.CertificatePoliciesExtention();
                    List<string> oids = new List<string>();
                    for ( int i = 0; i < policies.Length; i++ )
                    {
                        PolicyInformation policy = policies[i];
                        oids.Add(policy.PolicyIdentifier.Value);
                    }
                    certExtention.Oids = oids.ToArray();
                    certExtention.Critical = ext.Critical.Value;
                    result.Add( certExtention );
                }
                else if ( ext.ExtnID.Value == "2.5.29.15" ) // KeyUsage
                {
                    // The bits are read as the library's flag value and cast to the model enum,
                    // the reverse of the cast in ConvertExtensions.
                    BitFlags bFlags = new BitFlags( ext.ExtnValue );
                    result.Add(new Common.Crypto.KeyUsageExtension { KeyUsage = (Common.Crypto.KeyUsage)bFlags.Value, Critical = ext.Critical.Value });
                }
                else if ( ext.ExtnID.Value == "2.5.29.37" ) // Extended key usage
                {
                    ExtKeyUsageSyntax extKeyUsage = new ExtKeyUsageSyntax( ext.ExtnValue );
                    List<string> oids = new List<string>();
                    for(int i=0;i<extKeyUsage.Length;i++)
                    {
                        oids.Add( extKeyUsage[i].Value );
                    }
                    Common.Crypto.EnhancedKeyUsageExtension eKeyUsage = new Common.Crypto.EnhancedKeyUsageExtension
                    {
                        Oids = oids.ToArray(),
                        Critical = ext.Critical.Value
                    };
                    result.Add( eKeyUsage );
                }
                else if ( ext.ExtnID.Value == "1.3.6.1.4.1.311.20.2" ) // Certificate Template
                {
                    // Template extensions are parsed from their re-encoded value bytes.
                    // GetTemplateNameExtension sets only TemplateName, so Critical is not copied
                    // from ext here, unlike the other branches.
                    Common.Crypto.TemplateNameExtension certExtention = GetTemplateNameExtension( ext.ExtnValue.Encoded );
                    result.Add(certExtention);
                }
                else if ( ext.ExtnID.Value == "1.3.6.1.4.1.311.21.7" ) // Certificate Template Information
                {
                    // GetTemplateInformationExtension returns null when it finds no OID, and that
                    // null is added to the result as it is.
                    Common.Crypto.TemplateInformationExtension certExtention = GetTemplateInformationExtension( ext.ExtnValue.Encoded );
                    result.Add( certExtention );
                }
            }
            return result.ToArray();
        }

        #endregion

        #region ICryptoService Members

        public Common.Crypto.CertificateExtension[] GetCertificateExtensions( byte[] certBlob )
        {
            // Uses this instance's Config; the work is done by the static overload.
            return GetCertificateExtensions( Config, certBlob );
        }

        internal static Common.Crypto.CertificateExtension[] GetCertificateExtensions(IEnvironment config, byte[] certBlob)
        {
            // Both arguments go through Helpers.CheckNull before any parsing.
            Helpers.CheckNull(config, "Config");
            Helpers.CheckNull(certBlob, "CertBlob");

            // The certificate is parsed with the configured factories. Its extension list is
            // re-encoded so that the OID-based decoder handles it like any other encoded
            // Extensions.
            var cert = new Aladdin.CAPI.Certificate(certBlob, config.Factories);   
            return GetCertificateExtensionsFromEncoded(cert.Extensions.Encoded);
        }

        /// <summary>
        /// Кодирует ASN последовательность, которая состоит из пары строк
        /// </summary>
        /// <param name="key"> данные ключа</param>
        /// <param name="value">данные значения</param>
        /// <returns></returns>
        public static byte[] CreateAsnSequence(string key, string value)
        {
            // Both strings become BMPStrings (UTF-16 big-endian) in a two-element SEQUENCE, key
            // first, and the DER bytes of that SEQUENCE are returned.
            BMPString ks = new BMPString(key);
            BMPString vs = new BMPString(value);
            var seq = new Sequence<BMPString>(new BMPString[] { ks, vs });
            return seq.Encoded;
        }

        /// <summary>
        /// Кодирует ASN последовательность, которая состоит из структуры Attributes
        /// </summary>
        /// <param name="attributeOid">OID атрибута</param>
        /// <param name="key"> данные ключа</param>
        /// <param name="value">данные значения</param>
        /// <returns></returns>
        public static byte[] CreateRequesterNameSignAttributes(string attributeOid, string key, string value)
        {
            // The structure is built inside out. A SEQUENCE {key, value} of BMPStrings is the only
            // value in a SET. That SET is the value set of one Attribute with the given OID, and
            // that attribute is the only member of the encoded Attributes.
            Aladdin.ASN1.Sequence<BMPString> pair = new Sequence<BMPString>(new BMPString[] { new BMPString(key), new BMPString(value) });

            var set = new Set<Sequence<BMPString>>(new Sequence<BMPString>[] { pair });

            var att = new ASN1.ISO.Attribute(attributeOid, set);
            var atts = new Attributes(new ASN1.ISO.Attribute[] { att });
            return atts.Encoded;
        }

        public static CryptographicAttributeObjectCollection GetCryptographicAttributeObjectCollection(byte[] encodedAttributes)
        {
            // Decodes a DER Attributes structure; the loop then adds one
            // CryptographicAttributeObject per attribute, in order.
            Attributes atts = new Attributes( Encodable.Decode( encodedAttributes ) );
            var collection = new CryptographicAttributeObjectCollection();
            for( int i = 0; i < atts.Length; i++ )
            {
                var att = new CryptographicAttributeObject( new System.Security.Cryptography.Oid( atts[i].Type.Value ) );
                // Values.Content is the content of the attribute's value SET, i.e. the
                // concatenated encodings of all its values. An attribute with several values
                // therefore becomes one AsnEncodedData holding them all. For input from
                // CreateRequesterNameSignAttributes, this is the encoded key/value SEQUENCE.
                var aed = new System.Security.Cryptography.AsnEncodedData( atts[i].Values.Content );
                att.Values.Add( aed );
                collection.Add( att );
            }
            return collection;
        }

        /// <summary>
        /// Возвращает расширение содержащее имя шаблоне сертификата
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        public static Common.Crypto.TemplateNameExtension GetTemplateNameExtension(byte[] rawData)
        {
            // The input goes through CheckNull before decoding.
            SYRERIX.Common.Helpers.CheckNull(rawData, "rawData");

            IEncodable encodedData = Encodable.Decode(rawData);
            string templName = null;

            // Accepts a BMPString, decoded as UTF-16 big-endian (the form ConvertExtensions
            // writes), or a UTF8String. Any other tag throws, with the tag in the message.
            if (encodedData.Tag.Equals(Tag.BMPString))
            {
                templName = Encoding.BigEndianUnicode.GetString(encodedData.Content);
            }
            else if (encodedData.Tag.Equals(Tag.UTF8String))
            {
                templName = Encoding.UTF8.GetString(encodedData.Content);
            }
            else
            {
                throw new Exception(string.Format("Неподдерживаемый тип данных в расширении TemlateNameExtension: {0}", encodedData.Tag.ToString()));
            }

            // Only TemplateName is set; all other properties keep their defaults.
            return new Common.Crypto.TemplateNameExtension { TemplateName = templName };
        }

        /// <summary>
        /// Возвращает объектный идентификатор шаблона 
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        public static Common.Crypto.TemplateInformationExtension GetTemplateInformationExtension(byte[] rawData)
        {
            SYRERIX.Common.Helpers.CheckNull(rawData, "rawData");

            // The value must decode to a SEQUENCE. The first top-level element tagged as an OBJECT
            // IDENTIFIER is returned, and later elements are ignored.
            IEncodable encodedData = Encodable.Decode(rawData);
            foreach (IEncodable asnObject in new Sequence(encodedData))
            {
                if( asnObject.Tag == Tag.ObjectIdentifier )
                {
                    ObjectIdentifier oi = new ObjectIdentifier(asnObject);
                    return new Common.Crypto.TemplateInformationExtension { TemplateOid = oi.Value };
                }
            }
            // Returns null rather than throwing when the sequence holds no OID.
            return null;
        }

        /// <summary>
        /// Шифрование пароля
        /// </summary>
        /// <param name="sid">SID пользователя</param>
        /// <param name="password">Пароль</param>
        /// <returns>Зашифрованные данные</returns>
        public byte[] EncryptSecurLogonProfilePassword(string sid, string password)
        {
            // Both strings must be non-null and non-empty. The SID string is converted to binary
            // form by ToBinarySid and passed with the password to the encryption routine.
            SYRERIX.Common.Helpers.CheckNullOrEmpty(sid, "sid");
            SYRERIX.Common.Helpers.CheckNullOrEmpty(password, "password");
            return CSlPasswordEncryption.EncryptPassword(ToBinarySid(sid), password);
        }

        /// <summary>
        /// Расшифровывает пароль
        /// </summary>
        /// <param name="sid">SID пользователя</param>
        /// <param name="passwordData">Данные для расшифровки</param>
        /// <returns>Пароль</returns>
        public string DecryptSecurLogonProfilePassword(string sid, byte[] passwordData)
        {
            Helpers.CheckNullOrEmpty(sid, "sid");
            Helpers.CheckNull(passwordData, "passwordData");

            // Decryption runs on a copy, so whatever the routine does to its buffer leaves the
            // caller's array unchanged.
            byte[] dst = new byte[passwordData.Length];
            Array.Copy(passwordData, dst, dst.Length);
            return CSlPasswordEncryption.DecryptPassword(ToBinarySid(sid), dst);
        }

        /// <summary>
        /// Извлекает информацию об отзыве сертификатов из закодированного
        /// </summary>
        /// <param name="pkcsMessage"></param>
        /// <returns></returns>
        public static Common.Crypto.CertificateRevocationInfo[] GetRevocationListFromSignedData(byte[] pkcsMessage)
        {
            // The input must be a ContentInfo whose content type is signed-data
            // (1.2.840.113549.1.7.2); anything else throws ArgumentException.
            var outer = new ContentInfo(Encodable.Decode(pkcsMessage));
            if (outer.ContentType.Value != "1.2.840.113549.1.7.2")
            {
                throw new ArgumentException("Expected signed-data content type inside ContentInfo");
            }

            var data = new SignedData(outer.Inner);
            // Only the first CertificateList among the CRLs is read; any further CRLs are ignored.
            var crl = data.Crls.OfType<CertificateList>().FirstOrDefault();
            // A message with no CRL, or a CRL with no revoked-entries list, yields an empty array
            // and a debug log line rather than an error.
            if (crl == null || crl.TBSCertList == null || crl.TBSCertList.RevokedCertificates == null)
            {
                logger.Debug("No CRL data inside the signed message");
                return new Common.Crypto.CertificateRevocationInfo[0];
            }

            var result = new List<Common.Crypto.CertificateRevocationInfo>();
            foreach (var rawRevokedEntry in crl.TBSCertList.RevokedCertificates)
            {
                // Entries that are not RevokedCertificate objects are skipped.
                var revokedEntry = rawRevokedEntry as RevokedCertificate;
                if (revokedEntry != null)
                {
                    // The serial number is the INTEGER content bytes as uppercase hex with no
                    // separators. For example, bytes 00 9F 3A give "00-9F-3A" from BitConverter
                    // and then "009F3A", so a leading zero byte is kept.
                    result.Add(
                        new Common.Crypto.CertificateRevocationInfo
                        {
                            SerialNumber = BitConverter.ToString(revokedEntry.UserCertificate.Content).Replace("-", ""),
                            Reason = GetRevocationReason(revokedEntry)
                        });
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Проверяет заполнена ли подпись у сертификата
        /// </summary>
        /// <param name="certificateData">Данные сертификата</param>
        /// <returns></returns>
        public static bool IsCertSignatureEmpty(byte[] certificateData)
        {
            // Decodes the bytes as a PKIX certificate structure before the signature is inspected.
            var cert = new ASN1.ISO.PKIX.Certificate(Encodable.Decode(certificateData));
            // A missing signature counts as empty.
            if (cert.Signature == null)
            {
                return true;
            }

            // Returns false at the first non-zero byte. A zero-length signature, or one such as 00
            // 00 00, counts as empty.
            for (int i = 0; i < cert.Signature.Content.Length; i++)
            {
                if (cert.Signature.Content[i] != 0)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private members

        private static CertificateRevocationReason GetRevocationReason(RevokedCertificate revokedCertificate)
        {
            // Unspecified is returned whenever there are no entry extensions, no reason extension,
            // or a code with no matching case.
            var unspecifiedReason = CertificateRevocationReason.Unspecified;

            if (revokedCertificate.CRLEntryExtensions == null)
            {
                return unspecifiedReason;
            }

            var reasonExtension = revokedCertificate.CRLEntryExtensions
                .OfType<Extension>()
                .FirstOrDefault(x => string.Equals(x.ExtnID.Value, "2.5.29.21"));

            if (reasonExtension == null)
            {
                return unspecifiedReason;
            }

            // The extension value is read as an Integer, and its IntValue is cast to CrlReason
            // before matching.
            var decodedReason = new Integer(reasonExtension.ExtnValue);

            switch ((CrlReason)decodedReason.IntValue)
            {
                case CrlReason.AACompromide:
                    return CertificateRevocationReason.AaCompromise;
                case CrlReason.AffiliationChanged:
                    return CertificateRevocationReason.AffiliationChanged;
                case CrlReason.CaCompromise:
                    return CertificateRevocationReason.CaCompromise;
                case CrlReason.CertificateHold:
                    return CertificateRevocationReason.Hold;
                case CrlReason.CessationOfOperation:
                    return CertificateRevocationReason.CessationOfOperation;
                case CrlReason.KeyCompromise:
                    return CertificateRevocationReason.KeyCompromise;
                case CrlReason.PrivilegeWithdrawn:
                    return CertificateRevocationReason.PrivilegeWithdrawn;
                case CrlReason.RemoveFromCrl:
                    return CertificateRevocationReason.RemoveFromCRL;
                case CrlReason.Superseded:
                    return CertificateRevocationReason.Superseded;
                // Any value without a case here, including codes outside the enum, maps to
                // Unspecified.
                default: // CrlReason.Unspecified
                    return CertificateRevocationReason.Unspecified;
            }
        }

        #endregion
        /// <summary>
        /// Список апплетов с известным поведением LockState
        /// </summary>
        public static readonly string[] NonLockedSmartCardSessionApplets = new string[]
                        {
                            "8E4756BC-6878-4595-9A0A-FA068EBFF56E" // DR.WEB
                            , "62FCB7BC-C125-4488-B409-0F21D18848C6" // Avira 6.0
                            , "B67A32DD-C420-499C-AE83-27F37275E3D4" // Avira 3510
                            , "DBBF8885-DBD3-416E-A112-39108869BF0E" // Panda 3510
                            , "7F258209-7691-4B2C-A5E9-33CFCAE47023" // Aladdin USB ID Token GOST supplier
                            , "097FF50A-0335-4863-A81F-2E1C497EACF3" // Aladdin Token JC GOST supplier
                            , "68AC9EA6-C32E-4654-9AD0-751863B3D56B" // Aladdin USB ID Token GOST vendor
                            , "F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD" // Aladdin Token JC GOST LOCALP dev
                            , "4D181CB8-35A4-4A6B-862A-58B836E67D5C" // etCACertificateProvider.dll
                            , "60CE6BFD-A1C9-4E34-9371-685829032FEF" // Aladdin R.D. PKI PIV
                            , "8EC14068-2CA0-4F6B-8302-48E5D2E01D0E" // Dallas pass MappedMultiappletur
                        };
    }
}
