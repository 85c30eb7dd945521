/*
 * Exposes a PKCS#12 (PFX) file as a software key container: the constructor decodes the whole
 * stream into a PfxAuthenticatedEncryptedContainer, and every other member reads or edits the safe
 * bags in that object. Key pairs are identified by byte-array key IDs that link a private-key bag
 * with a certificate bag or a certification-request bag. Lookup methods build PfxFinder predicates
 * that filter bags by key usage or public key. Mutating methods call Authenticate first so that
 * encrypted bags are available, then change the bag tree, then call the base class. Encoded
 * re-serializes the edited PFX.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS12;
using Aladdin.ASN1.ISO.PKCS.PKCS12.BT;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ISO.PKIX;

using Aladdin.Math;

namespace Aladdin.CAPI.PKCS12
{
    /////////////////////////////////////////////////////////////////////////

    public class Container : SoftwareContainer
    {
        /// <summary>
        /// Decoded PFX tree holding all bags; every lookup and edit goes through it, and Encoded
        /// serializes it.
        /// </summary>
        private PfxAuthenticatedEncryptedContainer container;

        public Container(

            ContainerInfo   info,
            Stream          stream,
            ICulture        culture,
            PasswordCallback    callback) : base(info, stream, callback)
        {
            // The whole stream, from its current position to its length, is read into one buffer
            // and decoded as a single ASN.1 PFX structure.
            byte[] encoded = new byte[stream.Length];           

            stream.Read(encoded, 0, encoded.Length);

            PFX pfx = new PFX(Encodable.Decode(encoded));

            // The store's provider supplies both the algorithm factory and the default random
            // generator used when bags are re-encrypted or keys are created.
            IProvider provider = info.Store.Provider;

            IRand rand = provider.GetRand(RandType.Default);

            this.container = new PfxAuthenticatedEncryptedContainer(pfx, provider.Factory, culture, rand);
        }
        public override byte[] Encoded
        {
            // Serializes the current state of the PFX, including any bags added, replaced or
            // removed since loading.
            get { return container.Encoded.Encoded; }
        }
        /////////////////////////////////////////////////////////////////////////

        protected override void SetPassword(string password)
        {
            // The same password is applied both to the integrity (MAC) layer and to the encrypted
            // contents before the base class records it.
            container.SetAuthenticatedPassword(password);
            container.SetEncryptedPassword(password);

            base.SetPassword(password);
        }
        /////////////////////////////////////////////////////////////////////////

        private PfxFinder CertificateRequestFinder(KeyUsage keyUsage, bool set, bool unknown)
        {
            // Matches request bags (stored as secret bags) by key usage. When unknown is true,
            // only requests with no key usage match. Otherwise, with set false, the request must
            // carry every requested bit. With set true, the request must carry no bits outside the
            // requested set. Example: requested digitalSignature|keyEncipherment against a request
            // with only digitalSignature: for set false, the AND gives digitalSignature, which is
            // not the requested value, so there is no match; for set true, the AND equals the
            // request's own usage, so it matches.
            return new PfxFinder(delegate (SafeBag safeBag)
            {
                SecretBag secretBag = new SecretBag(safeBag.BagValue);
                    
                CertificateRequest request = new CertificateRequest(secretBag.SecretValue.Content);

                return unknown ? 
                    (request.KeyUsage == KeyUsage.none) :
                    ((request.KeyUsage & keyUsage) == (set ? request.KeyUsage : keyUsage));
            });
        }
        private PfxFinder CertificateFinder(KeyUsage keyUsage, bool set, bool unknown)
        {
            // Same usage test as the request finder, applied to the X.509 certificate decoded from
            // a certificate bag.
            return new PfxFinder(delegate (SafeBag safeBag) 
            {
                byte[] encoded = new CertBag(safeBag.BagValue).CertValue.Content;

                Certificate certificate = new Certificate(encoded, container.Factory);

                return unknown ? 
                    (certificate.KeyUsage == KeyUsage.none) :
                    ((certificate.KeyUsage & keyUsage) == (set ? certificate.KeyUsage : keyUsage));
            });
        }
        /// <summary>
        /// Collects request IDs first, then adds certificate IDs not already present, comparing by
        /// content. If nothing matched and set is false, it falls back to items with no key usage,
        /// so unrestricted keys still answer a usage query. With set true, an empty result is
        /// returned as is and no fallback search is made.
        /// </summary>
        private byte[][] GetKeyIDs(KeyUsage keyUsage, bool set)
        {
            PfxFinder   requestFinder = CertificateRequestFinder(keyUsage, set, false);

            container.FindCertificationRequests(requestFinder, out byte[][] reqIDs);

            PfxFinder certificateFinder = CertificateFinder(keyUsage, set, false);

            container.FindCertificates(certificateFinder, out byte[][] certIDs);

            List<byte[]> keyIDs = new List<byte[]>();

            keyIDs.AddRange(reqIDs);

            foreach (byte[] certID in certIDs)
            {
                // List.Exists uses reference equality on arrays, so a content comparison is needed
                // to detect the same ID found in both a request and a certificate.
                Predicate<byte[]> match = delegate (byte[] value)
                {
                    return CAPI.Tools.ArrayEquals(value, certID); 
                };

                if(keyIDs.Exists(match) == false) keyIDs.Add(certID);
            }
            if(keyIDs.Count > 0 || set == true) return keyIDs.ToArray();

            requestFinder = CertificateRequestFinder(keyUsage, set, true);

            container.FindCertificationRequests(requestFinder, out reqIDs);

            foreach(byte[] reqID in reqIDs)
            {
                Predicate<byte[]> match = delegate (byte[] value)
                {
                    return CAPI.Tools.ArrayEquals(value, reqID);
                };

                if(keyIDs.Exists(match) == false) keyIDs.Add(reqID);
            }
            certificateFinder = CertificateFinder(keyUsage, set, true);

            container.FindCertificates(certificateFinder, out certIDs);

            foreach(byte[] certID in certIDs)
            {
                Predicate<byte[]> match = delegate (byte[] value)
                {
                    return CAPI.Tools.ArrayEquals(value, certID); 
                };

                if(keyIDs.Exists(match) == false) keyIDs.Add(certID);
            }
            return keyIDs.ToArray();
        }
        /// <summary>
        /// An attempt is made to decrypt the private bags when some are encrypted and none are
        /// decrypted yet. Any failure is swallowed, so the search then covers only the bags that
        /// are already readable.
        /// </summary>
        public override byte[][] GetKeyIDs(KeyUsage keyUsage)
        {
            // расшифровываем закрытые ключи
            if(container.HasEncryptedItems && container.HasDecryptedItems == false)
            {
                try { Authenticate(); } catch {}
            }
            // проверяем тип ключа
            if(keyUsage != KeyUsage.none) return GetKeyIDs(keyUsage, false);

            // A null finder is passed to list every request and every certificate regardless of
            // usage. Duplicates are removed the same way as in the usage-based search.
            container.FindCertificationRequests(null, out byte[][] reqIDs);

            container.FindCertificates(null, out byte[][] certIDs);

            List<byte[]> keyIDs = new List<byte[]>();

            keyIDs.AddRange(reqIDs);

            foreach(byte[] certID in certIDs)
            {
                Predicate<byte[]> match = delegate (byte[] value)
                {
                    return CAPI.Tools.ArrayEquals(value, certID); 
                };

                if(keyIDs.Exists(match) == false) keyIDs.Add(certID);
            }
            return keyIDs.ToArray();
        }
        /////////////////////////////////////////////////////////////////////////

        private PfxFinder CertificateRequestFinder(SubjectPublicKeyInfo keyInfo)
        {
            // Compares the request's public key info with the requested one using the ASN.1
            // object's Equals.
            return new PfxFinder(delegate (SafeBag safeBag) 
            {
                SecretBag bag = new SecretBag(safeBag.BagValue);

                CertificateRequest request = new CertificateRequest(bag.SecretValue.Content);

                return request.PublicKeyInfo.Equals(keyInfo);
            });
        }
        private PfxFinder CertificateFinder(SubjectPublicKeyInfo keyInfo)
        {
            return new PfxFinder(delegate (SafeBag safeBag)
            {
                byte[] encoded = new CertBag(safeBag.BagValue).CertValue.Content;

                Certificate certificate = new Certificate(encoded, container.Factory);

                return certificate.PublicKeyInfo.Equals(keyInfo);
            });
        }
        /// <summary>
        /// Certificates take priority. Requests are searched only when no certificate carries the
        /// key, so a key that has both yields certificate IDs alone.
        /// </summary>
        public override byte[][] GetKeyIDs(SubjectPublicKeyInfo keyInfo)
        {
            PfxFinder finder = CertificateFinder(keyInfo); 
               
            container.FindCertificates(finder, out byte[][] keyIDs);

            if(keyIDs.Length > 0) return keyIDs;

            finder = CertificateRequestFinder(keyInfo);

            container.FindCertificationRequests(finder, out keyIDs);

            return keyIDs;
        }
        /////////////////////////////////////////////////////////////////////////

        public override Certificate GetCertificate(byte[] keyID)
        {
            // ищем готовый сертификат
            PfxSafeBag safeBag = container.FindCertificate(keyID);

            // Returns null rather than throwing, because GetPublicKey relies on a null result to
            // fall back to certification requests.
            if (safeBag == null) return null; 

            // получаем кодированные данные
            CertBag certBag = new CertBag(safeBag.Decoded.BagValue);

            byte[] encoded = certBag.CertValue.Content;

            // раскодируем сертификат
            return new Certificate(encoded, container.Factory);
        }
        /// <summary>
        /// Authenticate runs unconditionally because private-key bags may be encrypted.
        /// </summary>
        public override IPrivateKey GetPrivateKey(byte[] keyID)
        {
            // расшифровываем ключи
            Authenticate();

            // ищем закрытый ключ
            PfxSafeBag safeBag = container.FindPrivateKey(keyID);

            if(safeBag == null) throw new ObjectNotFoundException();

            // получаем кодированный ключ
            PrivateKeyInfo keyInfo = new PrivateKeyInfo(safeBag.Decoded.BagValue);

            // получаем закрытый ключ
            IPrivateKey privateKey = PKI.DecodePrivateKey(container.Factory, keyInfo);

            // A null result means the factory has no decoder for the key's algorithm, which is
            // reported as unsupported rather than as a missing key.
            if(privateKey != null) return privateKey;

            throw new NotSupportedException();
        }
        public override IPublicKey GetPublicKey(byte[] keyID)
        {
            // ищем готовый сертификат
            Certificate certificate = GetCertificate(keyID);

            // The certificate's key is preferred. The request is consulted only for IDs that have
            // no certificate yet.
            if(certificate != null) return certificate.PublicKey;

            // ищем запрос на сертификат
            PfxSafeBag safeBag = container.FindCertificationRequest(keyID);

            if(safeBag == null) throw new ObjectNotFoundException();

            // извлекаем запрос
            SecretBag   bag = new SecretBag(safeBag.Decoded.BagValue);

            CertificateRequest request = new CertificateRequest(bag.SecretValue.Content);

            // получаем открытый ключ
            IPublicKey publicKey = PKI.DecodePublicKey(container.Factory, request.PublicKeyInfo);

            if (publicKey != null) return publicKey;

            throw new NotSupportedException();
        }
        /////////////////////////////////////////////////

        public override void SetCertificate(byte[] keyID, Certificate certificate)
        {
            // Wraps the DER certificate in a certificate bag whose type is the PKCS#9 X.509
            // certificate identifier.
            CertBag certBag = new CertBag("1.2.840.113549.1.9.22.1", new OctetString(certificate.Encoded));

            Authenticate();

            // проверяем сертификат
            PfxSafeBag safeBag = container.FindCertificate(keyID);

            if(safeBag != null)
            {
                // Replaces the existing certificate bag in place and keeps its attributes, so the
                // local key ID and friendly name stay attached.
                safeBag.SetValue(new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, safeBag.Decoded.BagAttributes));
            }
            else
            {
                safeBag = container.FindCertificationRequest(keyID);

                if(safeBag == null) throw new ObjectNotFoundException();
                    
                // With no certificate yet, the new certificate bag is added beside the request in
                // the same parent and copies the request's attributes, which gives it the same key
                // ID. The request bag itself is kept.
                safeBag.Parent.AddObject(new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, safeBag.Decoded.BagAttributes), null);
            }
            base.SetCertificate(keyID, certificate);
        }
        /////////////////////////////////////////////////

        protected override byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, IPublicKey publicKey, IPrivateKey privateKey)
        {
            // The private key is encoded and a self-signed certificate is built before
            // authentication, so generation work is done even if the password step later fails.
            PrivateKeyInfo  privateKeyInfo = PKI.EncodePrivateKey(privateKey, null);

            Certificate certificate = CreateCertificate(rand, publicKey, privateKey, keyUsage);

            CertBag certBag = new CertBag("1.2.840.113549.1.9.22.1", new OctetString(certificate.Encoded));

            Authenticate();

            // Set true selects existing entries whose usage lies within the new key's usage, and
            // the first of them is reused. When that list is empty, a fresh ID is generated.
            byte[][] keyIDs = GetKeyIDs(keyUsage, true);

            byte[] keyID = null;

            if(keyIDs.Length > 0)
            {   // сертификат уже есть - распределяем
                PfxSafeBag certSafeBag = container.FindCertificate(keyIDs[0]);

                PfxSafeBag requestSafeBag = container.FindCertificationRequest(keyIDs[0]);

                PfxSafeBag privateKeySafeBag = container.FindPrivateKey(keyIDs[0]);
                    
                // When a private key already exists, it is overwritten in place. A missing
                // certificate is then added to the same parent as the key, without the encrypted
                // flag.
                if(privateKeySafeBag != null)
                {
                    privateKeySafeBag.SetValue(new SafeBag("1.2.840.113549.1.12.10.1.1", privateKeyInfo, privateKeySafeBag.Decoded.BagAttributes));
                    
                    if(certSafeBag != null) certSafeBag.SetValue(new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, certSafeBag.Decoded.BagAttributes));
                    else container.AddChild(privateKeySafeBag.Parent, new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, privateKeySafeBag.Decoded.BagAttributes));
                }
                else if(certSafeBag != null)
                {
                    // Here only a certificate exists, so the new private key is added as an
                    // encrypted child of the certificate's parent, inheriting the certificate's
                    // attributes and therefore its key ID.
                    container.AddEncryptedChild(certSafeBag.Parent, new SafeBag("1.2.840.113549.1.12.10.1.1", privateKeyInfo, certSafeBag.Decoded.BagAttributes));
                        
                     certSafeBag.SetValue(new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, certSafeBag.Decoded.BagAttributes));
                }
                else if (requestSafeBag != null)
                {
                    container.AddEncryptedChild(requestSafeBag.Parent, new SafeBag("1.2.840.113549.1.12.10.1.1", privateKeyInfo, requestSafeBag.Decoded.BagAttributes));
                        
                    container.AddChild(requestSafeBag.Parent, new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, requestSafeBag.Decoded.BagAttributes));
                }
                // Once a certificate exists for the ID, the certification request is no longer
                // kept and is removed from its parent.
                if(requestSafeBag != null) requestSafeBag.Parent.RemoveObject(requestSafeBag);

                keyID = keyIDs[0];
            }
            else
            {   // создаем новый идентификатор
                keyID = new byte[8];
                    
                rand.Generate(keyID, 0, keyID.Length);

                // Clearing the top bit keeps the ID's first octet in 0..127. For example, a
                // generated 0xC5 becomes 0x45.
                keyID[0] &= 0x7F; // the first octet is always below 128

                keyIDs = new byte[][] { keyID };

                OctetString[] octetKeyIDs = new OctetString[] { new OctetString(keyID) };
                
                // добавляем сертификат и закрытый ключ
                ASN1.ISO.Attribute[] attributes = new ASN1.ISO.Attribute[2];
                    
                // The local key ID and friendly-name attributes are shared by both new bags. This
                // shared key ID is what later lookups use to pair the key with its certificate.
                attributes[0] = new ASN1.ISO.Attribute("1.2.840.113549.1.9.21", new Set<OctetString>(octetKeyIDs));

                attributes[1] = new ASN1.ISO.Attribute("1.2.840.113549.1.9.20", new Set<BMPString>(new BMPString[] { new BMPString(Info.Name) }));

                ASN1.ISO.Attributes   safeBagAttributes = new ASN1.ISO.Attributes(attributes);

                SafeBag privateKeySafeBag = new SafeBag("1.2.840.113549.1.12.10.1.1", privateKeyInfo, safeBagAttributes);

                SafeBag certificateSafeBag = new SafeBag("1.2.840.113549.1.12.10.1.3", certBag, safeBagAttributes);

                // The private-key bag is added with the encrypted flag set and the certificate bag
                // without it, so only the key goes into protected contents.
                container.AddObjects(new SafeBag[] { privateKeySafeBag }, new bool[] { true });

                container.AddObjects(new SafeBag[] { certificateSafeBag}, new bool[] { false });
            }
            base.SetKeyPair(rand, keyUsage, publicKey, privateKey);

            return keyID;
        }
        /// <summary>
        /// Each of the certificate, request and private-key bags is optional. Only those found for
        /// the ID are removed, and the base class is then told of the deletion.
        /// </summary>
        public override void DeleteKeyPair(byte[] keyID)
        {
            Authenticate();

            PfxSafeBag certificate = container.FindCertificate(keyID);

            PfxSafeBag certificationRequest = container.FindCertificationRequest(keyID);

            PfxSafeBag privateKey = container.FindPrivateKey(keyID);
                
            if(certificate      != null) certificate.Parent.RemoveObject(certificate);

            if(certificationRequest  != null) certificationRequest.Parent.RemoveObject(certificationRequest);

            if(privateKey       != null) privateKey.Parent.RemoveObject(privateKey);

            base.DeleteKeyPair(keyID);
        }

        /////////////////////////////////////////////////////////////////////////

        private CertificateRequest CreateCertificationRequest(

            IRand   rand, 
            IPublicKey publicKey, 
            IPrivateKey privateKey, 
            KeyUsage keyUsage)
        {
            // Signs a request for the given key with subject CN=PKCS12, using the culture's
            // signature parameters for the key's algorithm.
            ICulture culture = container.Culture;

            AlgorithmIdentifier signParams = culture.SignParameters(privateKey.KeyFactory.Oid, rand);

            IEncodable distinguishedName = PKI.EncodeDistinguishedName("CN=PKCS12");

            return PKI.CreateCertificationRequest(rand, 
                                                  distinguishedName, 
                                                  publicKey, 
                                                  privateKey, 
                                                  keyUsage, 
                                                  null, 
                                                  signParams);
        }
        /// <summary>
        /// Builds a self-signed certificate whose subject and issuer are both CN=PKCS12, valid for
        /// one year from the local current time, and signed by the key's own private key.
        /// </summary>
        private Certificate CreateCertificate(

            IRand   rand, 
            IPublicKey publicKey, 
            IPrivateKey privateKey, 
            KeyUsage keyUsage)
        {
            ICulture culture = container.Culture;

            AlgorithmIdentifier signParams = culture.SignParameters(privateKey.KeyFactory.Oid, rand);

            IEncodable distinguishedName = PKI.EncodeDistinguishedName("CN=PKCS12");

            byte[] serial = new byte[20];

            try
            {
                IFactory factory = container.Factory;

                // попытка использовать интерфейс подписи
                return PKI.CreateCertificate(factory, 
                                             rand, 
                                             distinguishedName, 
                                             new BigInteger(serial), 
                                             distinguishedName,
                                             publicKey,
                                             keyUsage,                                        
                                             DateTime.Now,
                                             DateTime.Now.AddYears(1),
                                             null,
                                             signParams, 
                                             privateKey);
            }
            catch(NotImplementedException)
            {
                // у личного ключа нет интерфейса подписи
                signParams = ANSI.Culture.Instance.SignParameters("1.2.840.113549.1.1.1", rand);

                // When the key cannot sign, a fresh RSA key pair suitable for certificate signing
                // is generated. That pair signs the certificate, while the certificate still
                // carries the caller's public key. The generated private key is not stored by this
                // method.
                AlgorithmIdentifier keyParams = ANSI.Culture.Instance.KeyParameters("1.2.840.113549.1.1.1", KeyUsage.certificateSignature);

                Crypto.GenerateKeyPair(container.Factory, rand, keyParams, KeyUsage.certificateSignature, out IPublicKey signPublicKey, out IPrivateKey signPrivateKey);

                // создаем самоподписанный сертификат
                return PKI.CreateCertificate(container.Factory, rand, 
                                             distinguishedName, 
                                             new BigInteger(serial), 
                                             distinguishedName,
                                             publicKey,
                                             keyUsage,                                        
                                             DateTime.Now,
                                             DateTime.Now.AddYears(1),
                                             null,
                                             signParams, 
                                             signPrivateKey);
            }
        }
    }
}
