/*
 * Each test decodes a DER fixture from the Data folder with the typed ASN.1 wrappers, checks the
 * fields its callers read, and asserts that re-encoding gives back the input bytes exactly. Some
 * tests first build the structure from its parts and then decode their own output. Load and
 * LoadCertificate are shared by all tests. CertificateId turns the test certificate into the
 * issuer-and-serial identifier that the CMS tests use to look up their signer and recipient.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS1;
using Aladdin.ASN1.ISO.PKCS.PKCS10;
using Aladdin.ASN1.ISO.PKCS.PKCS12;
using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKIX.CE;
using Aladdin.ASN1.ISO.PKIX.POPO;
using Xunit;

namespace Aladdin.ASN1.Tests
{
    // One test a job: the ISO structures of 001 decode the DER files that openssl made
    // (Data/README.txt), give the fields their callers read, and encode them back unchanged.
    public class StructureTests
    {
        /// <summary>
        /// Resolves the name against the Data folder under the application base directory, so the
        /// fixtures are found whatever the working directory is; a missing file throws and fails
        /// the calling test.
        /// </summary>
        internal static byte[] Load(string name)
        {
            return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name));
        }
        /// <summary>
        /// Decodes cert.der again on each call, so every caller gets its own object tree.
        /// </summary>
        private static Certificate LoadCertificate()
        {
            return new Certificate(Encodable.Decode(Load("cert.der")));
        }
        // issuer and serial number of the test certificate, as CMS names its recipient and signer
        private static IssuerSerialNumber CertificateId()
        {
            // Issuer and serial are the decoded objects themselves, so the identifier carries them
            // exactly as the certificate encodes them.
            TBSCertificate tbs = LoadCertificate().TBSCertificate;

            return new IssuerSerialNumber(tbs.Issuer, tbs.SerialNumber);
        }

        [Fact]
        public void X509CertificateDecodesAndEncodesBack()
        {
            // The raw bytes are kept so the last assertion can compare the re-encoding with the
            // file.
            byte[] encoded = Load("cert.der"); Certificate certificate = LoadCertificate();
            TBSCertificate tbs = certificate.TBSCertificate;

            Assert.Equal(0x1234ABCD, tbs.SerialNumber.Value.IntValue);
            // Issuer and subject encode the same, so the certificate is self-issued.
            Assert.Equal(tbs.Issuer.Encoded, tbs.Subject.Encoded);

            RelativeDistinguishedNames subject = (RelativeDistinguishedNames)tbs.Subject;
            Assert.Equal("Test CA", new UTF8String(subject[2]["2.5.4.3"].Value).Value);

            // the public key, built again from its parts, encodes as in the certificate
            SubjectPublicKeyInfo keyInfo = tbs.SubjectPublicKeyInfo;
            Assert.Equal("1.2.840.113549.1.1.1", keyInfo.Algorithm.Algorithm.Value);
            // The BIT STRING of subjectPublicKey holds a DER RSAPublicKey, which is decoded a
            // second time here.
            RSAPublicKey rsaKey = new RSAPublicKey(Encodable.Decode(keyInfo.SubjectPublicKey.Value));
            Assert.Equal(1024, rsaKey.Modulus.Value.BitLength);
            Assert.Equal(65537, rsaKey.PublicExponent.Value.IntValue);
            // This uses rsaEncryption with NULL parameters. If the encodings match, the
            // constructors write the same DER as openssl.
            SubjectPublicKeyInfo built = new SubjectPublicKeyInfo(
                new AlgorithmIdentifier("1.2.840.113549.1.1.1", Null.Instance),
                new BitString(new RSAPublicKey(rsaKey.Modulus, rsaKey.PublicExponent).Encoded));
            Assert.Equal(keyInfo.Encoded, built.Encoded);

            // extensions
            BasicConstraints constraints = new BasicConstraints(tbs.Extensions["2.5.29.19"]);
            Assert.True(constraints.CA.Value);
            Assert.Equal(1, constraints.PathLenConstraint.Value.IntValue);
            Assert.Equal(0x01L | 0x20L | 0x40L, new BitFlags(tbs.Extensions["2.5.29.15"]).Value);
            Assert.True(tbs.Extensions.OfType<Extension>().First(e => e.ExtnID.Value == "2.5.29.15").Critical.Value);
            Assert.False(tbs.Extensions.OfType<Extension>().First(e => e.ExtnID.Value == "2.5.29.14").Critical.Value);
            // The first extKeyUsage purpose is clientAuth.
            Assert.Equal("1.3.6.1.5.5.7.3.2", new ExtKeyUsageSyntax(tbs.Extensions["2.5.29.37"])[0].Value);

            // A 1024-bit RSA signature is 128 bytes long.
            Assert.Equal(128, certificate.Signature.Value.Length);
            // The whole certificate re-encodes unchanged, so decoding normalized no field.
            Assert.Equal(encoded, certificate.Encoded);
        }

        [Fact]
        public void TargetCertKeepsItsTargetName()
        {
            // targetCertificate (issuer dNSName, serial 5) and targetName dNSName, as RFC 5755 gives them
            IEncodable issuer = Encodable.Encode(Tag.Context(2), PC.Primitive, Encoding.ASCII.GetBytes("ca.example"));
            // Both names are the dNSName choice of GeneralName: context tag [2], primitive, with
            // ASCII content.
            IEncodable name = Encodable.Encode(Tag.Context(2), PC.Primitive, Encoding.ASCII.GetBytes("target.example"));
            // The IssuerSerial is built by encoding a plain SEQUENCE of GeneralNames and INTEGER 5
            // and then decoding it, as it would be read off the wire.
            IssuerSerial issuerSerial = new IssuerSerial(Encodable.Decode(
                new Sequence(ImplicitCreator.Factory, new GeneralNames(new IEncodable[] { issuer }), new Integer(5)).Encoded));

            // certDigestInfo is optional; passing null leaves it out of the encoding, which is why
            // it decodes as null below.
            TargetCert built = new TargetCert(issuerSerial, name, null);
            TargetCert decoded = new TargetCert(Encodable.Decode(built.Encoded));

            // The decoded dNSName comes back as an IA5String.
            Assert.Equal("target.example", ((IA5String)decoded.TargetName).Value);
            Assert.Equal(issuerSerial.Encoded, decoded.TargetCertificate.Encoded);
            Assert.Null(decoded.CertDigestInfo);
            Assert.Equal(built.Encoded, decoded.Encoded);
        }

        [Fact]
        public void CrlInSignedDataDecodesAndEncodesBack()
        {
            // the path of the client's revocation list reader: ContentInfo, SignedData, CRLs
            ContentInfo outer = new ContentInfo(Encodable.Decode(Load("crls.p7b")));
            // The content type is signedData.
            Assert.Equal("1.2.840.113549.1.7.2", outer.ContentType.Value);

            SignedData data = new SignedData(outer.Inner);
            // A certs-only bundle has no encapsulated content, so EContent is null.
            Assert.Null(data.EncapContentInfo.EContent);
            Assert.Equal(LoadCertificate().Encoded, data.Certificates.OfType<Certificate>().Single().Encoded);

            CertificateList crl = data.Crls.OfType<CertificateList>().Single();
            RevokedCertificate[] revoked = crl.TBSCertList.RevokedCertificates.OfType<RevokedCertificate>().ToArray();
            Assert.Equal(new[] { 10, 11 }, revoked.Select(r => r.UserCertificate.Value.IntValue));
            Assert.Equal(new[] { CrlReason.KeyCompromise, CrlReason.Superseded }, revoked.Select(
                r => (CrlReason)new Integer(r.CRLEntryExtensions["2.5.29.21"]).IntValue).ToArray());

            // The CRL inside the bundle must match the standalone crl.der; after that, the whole
            // bundle must match its file.
            Assert.Equal(Load("crl.der"), crl.Encoded);
            Assert.Equal(Load("crls.p7b"), outer.Encoded);
        }

        [Fact]
        public void CmsSignedDataFindsSignerAndEncodesBack()
        {
            ContentInfo outer = new ContentInfo(Encodable.Decode(Load("signed.p7s")));
            SignedData data = new SignedData(outer.Inner);

            // The content is attached, so the signed text itself can be read from eContent.
            Assert.Equal("hello\n", Encoding.ASCII.GetString(data.EncapContentInfo.EContent.Value));
            // The digest algorithm is SHA-256.
            Assert.Equal("2.16.840.1.101.3.4.2.1", data.DigestAlgorithms[0].Algorithm.Value);

            // The signer is looked up by the certificate's issuer and serial number.
            SignerInfo signer = data.SignerInfos[CertificateId()];
            Assert.NotNull(signer);
            // An OCTET STRING identifier that matches no signer gives null instead of throwing.
            Assert.Null(data.SignerInfos[new OctetString(new byte[20])]);
            Assert.Equal("2.16.840.1.101.3.4.2.1", signer.DigestAlgorithm.Algorithm.Value);
            // The signed attributes include messageDigest. The name is qualified as ISO.Attribute
            // because the `using System` directive makes a bare `Attribute` ambiguous.
            Assert.Contains("1.2.840.113549.1.9.4", signer.SignedAttrs.OfType<ISO.Attribute>().Select(a => a.Type.Value));
            // With no unsigned attributes the property is null.
            Assert.Null(signer.UnsignedAttrs);

            Assert.Equal(Load("signed.p7s"), outer.Encoded);
        }

        [Fact]
        public void CmsEnvelopedDataFindsRecipientAndEncodesBack()
        {
            ContentInfo outer = new ContentInfo(Encodable.Decode(Load("enveloped.p7m")));
            // The content type is envelopedData.
            Assert.Equal("1.2.840.113549.1.7.3", outer.ContentType.Value);
            EnvelopedData data = new EnvelopedData(outer.Inner);

            // GetAt takes both the identifier and the recipient type; here that is key transport
            // with RSA.
            IEncodable recipient = data.RecipientInfos.GetAt(CertificateId(), typeof(KeyTransRecipientInfo));
            Assert.IsType<KeyTransRecipientInfo>(recipient);
            Assert.Equal("1.2.840.113549.1.1.1", ((KeyTransRecipientInfo)recipient).KeyEncryptionAlgorithm.Algorithm.Value);
            // The same identifier with another recipient type gives null, so the type is part of
            // the match.
            Assert.Null(data.RecipientInfos.GetAt(CertificateId(), typeof(KEKRecipientInfo)));

            // The content is encrypted with aes128-CBC; 16 bytes of ciphertext is one AES block.
            Assert.Equal("2.16.840.1.101.3.4.1.2", data.EncryptedContentInfo.ContentEncryptionAlgorithm.Algorithm.Value);
            Assert.Equal(16, data.EncryptedContentInfo.EncryptedContent.Value.Length);
            Assert.Null(data.UnprotectedAttrs);

            Assert.Equal(Load("enveloped.p7m"), outer.Encoded);
        }

        [Fact]
        public void Pkcs10RequestDecodesAndEncodesBack()
        {
            CertificationRequest request = new CertificationRequest(Encodable.Decode(Load("req.der")));
            CertificationRequestInfo info = request.CertificationRequestInfo;

            // Version 0 is the only version PKCS#10 defines.
            Assert.Equal(0, info.Version.Value.IntValue);
            // The request carries the same public key as the test certificate.
            Assert.True(LoadCertificate().TBSCertificate.SubjectPublicKeyInfo.Equals(info.SubjectPKInfo));

            // the extension request attribute gives the extensions of the request
            Assert.Equal(1, info.Attributes.Length);
            Extensions extensions = new Extensions(info.Attributes[0]);
            // The expected keyUsage is the OR of two flags.
            Assert.Equal(0x01L | 0x04L, new BitFlags(extensions["2.5.29.15"]).Value);

            Assert.Equal(Load("req.der"), request.Encoded);
        }

        [Fact]
        public void CrmfSignatureProofWithoutInputDecodesAndEncodesBack()
        {
            // RFC 4211 CertReqMsg: certReq { certReqId 1, empty certTemplate }, popo signature [1]
            // POPOSigningKey without poposkInput (the usual case): algorithmIdentifier, signature
            AlgorithmIdentifier algorithm = new AlgorithmIdentifier("1.2.840.113549.1.1.11", Null.Instance);
            // The signature bytes are simply 1 to 16; nothing checks them cryptographically.
            BitString signature = new BitString(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
            // popo [1] is implicitly tagged, so its content is POPOSigningKey's fields laid end to
            // end, with no SEQUENCE header of their own.
            IEncodable popo = Encodable.Encode(Tag.Context(1), PC.Constructed, algorithm.Encoded.Concat(signature.Encoded).ToArray());
            // certReq holds certReqId 1 and an empty certTemplate, since every template field is
            // optional.
            IEncodable certReq = new Sequence(ImplicitCreator.Factory, new Integer(1), new Sequence(ImplicitCreator.Factory));
            byte[] encoded = new Sequence(ImplicitCreator.Factory, certReq, popo).Encoded;

            CertReqMsg message = new CertReqMsg(Encodable.Decode(encoded));
            Assert.Equal(1, message.CertReq.CertReqId.IntValue);

            // The [1] choice must decode as SigningKey.
            SigningKey proof = Assert.IsType<SigningKey>(message.POPO);
            Assert.Null(proof.SigningKeyInput);
            Assert.Equal(algorithm.Encoded, proof.AlgorithmIdentifier.Encoded);
            Assert.Equal(signature.Value, proof.Signature.Value);
            Assert.Equal(encoded, message.Encoded);
        }

        [Fact]
        public void Pkcs8KeyDecodesAndEncodesBack()
        {
            PrivateKeyInfo info = new PrivateKeyInfo(Encodable.Decode(Load("key.p8")));

            Assert.Equal("1.2.840.113549.1.1.1", info.PrivateKeyAlgorithm.Algorithm.Value);
            // The NULL parameters decode as a Null object, not as a C# null.
            Assert.IsType<Null>(info.PrivateKeyAlgorithm.Parameters);
            Assert.Null(info.Attributes);

            // privateKey is an OCTET STRING whose content is a DER RSAPrivateKey.
            RSAPrivateKey key = new RSAPrivateKey(Encodable.Decode(info.PrivateKey.Value));
            RSAPublicKey publicKey = new RSAPublicKey(Encodable.Decode(
                LoadCertificate().TBSCertificate.SubjectPublicKeyInfo.SubjectPublicKey.Value));
            Assert.Equal(publicKey.Modulus.Value, key.Modulus.Value);
            // The modulus must equal prime1 times prime2.
            Assert.Equal(key.Modulus.Value, key.Prime1.Value.Multiply(key.Prime2.Value));

            // built again from its parts
            PrivateKeyInfo built = new PrivateKeyInfo(new Integer(0),
                new AlgorithmIdentifier("1.2.840.113549.1.1.1", Null.Instance), info.PrivateKey, null);
            // The key is rebuilt with version 0, NULL parameters, the same key octets and no
            // attributes, and must match the file exactly.
            Assert.Equal(Load("key.p8"), built.Encoded);
        }

        [Fact]
        public void Pkcs12StoreDecodesAndEncodesBack()
        {
            PFX pfx = new PFX(Encodable.Decode(Load("store.pfx")));

            // The MAC digest is SHA-256.
            Assert.Equal("2.16.840.1.101.3.4.2.1", pfx.MacData.Mac.DigestAlgorithm.Algorithm.Value);
            Assert.Equal(2048, pfx.MacData.Iterations.Value.IntValue);
            // authSafe is of type data, so the AuthenticatedSafe comes next.
            Assert.Equal("1.2.840.113549.1.7.1", pfx.AuthSafe.ContentType.Value);

            // Inner is an OCTET STRING whose content is the AuthenticatedSafe DER, so it is
            // decoded a second time.
            AuthenticatedSafe safe = new AuthenticatedSafe(
                Encodable.Decode(new OctetString(pfx.AuthSafe.Inner).Value));
            // The first content is encryptedData (the certificates) and the second is plain data
            // (the key bag).
            Assert.Equal(new[] { "1.2.840.113549.1.7.6", "1.2.840.113549.1.7.1" },
                safe.OfType<ContentInfo>().Select(c => c.ContentType.Value));

            // certificates: encrypted with PBES2 (PBKDF2 with HMAC-SHA256)
            EncryptedData encrypted = new EncryptedData(safe[0].Inner);
            AlgorithmIdentifier scheme = encrypted.EncryptedContentInfo.ContentEncryptionAlgorithm;
            Assert.Equal("1.2.840.113549.1.5.13", scheme.Algorithm.Value);
            // The parameters are unwrapped in order: PBES2 parameters, then the keyDerivationFunc,
            // then the PBKDF2 parameters.
            PBKDF2Parameter kdf = new PBKDF2Parameter(new PBES2Parameter(scheme.Parameters).KeyDerivationFunc.Parameters);
            Assert.Equal(8, new OctetString(kdf.Salt).Value.Length);
            Assert.Equal(2048, kdf.IterationCount.Value.IntValue);
            // The optional keyLength is absent, so it reads as null.
            Assert.Null(kdf.KeyLength);
            // The PRF is hmacWithSHA256.
            Assert.Equal("1.2.840.113549.2.9", kdf.PRF.Algorithm.Value);

            // private key: a shrouded key bag with its local key identifier
            SafeContents bags = new SafeContents(Encodable.Decode(new OctetString(safe[1].Inner).Value));
            Assert.Equal(1, bags.Length); SafeBag bag = bags[0];
            // The bag is a pkcs8ShroudedKeyBag, whose value is an EncryptedPrivateKeyInfo that
            // also uses PBES2.
            Assert.Equal("1.2.840.113549.1.12.10.1.2", bag.BagId.Value);
            Assert.Equal("1.2.840.113549.1.5.13", new EncryptedPrivateKeyInfo(bag.BagValue).EncryptionAlgorithm.Algorithm.Value);
            // The first bag attribute is localKeyId.
            Assert.Equal("1.2.840.113549.1.9.21", bag.BagAttributes[0].Type.Value);

            Assert.Equal(Load("store.pfx"), pfx.Encoded);
        }
    }
}
