/*
 * Moves RSA, DSA and DH keys between library key objects and CNG key handles. Import picks the
 * blob type from the key factory OID, builds the blob with Blob and pins it while the native call
 * reads it. Export works the other way: it exports a public blob, decodes it and wraps the numbers
 * in a key that PKI encodes as SubjectPublicKeyInfo. Any other OID raises NotSupportedException
 * before anything is pinned.
 */
using System;
using System.Runtime.InteropServices;

using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS8;
using Aladdin.ASN1.ANSI.X957;
using Aladdin.ASN1.ANSI.X942;

using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG
{
    public abstract partial class Provider
    {
        // импортировать открытый ключ
        public override NKeyHandle ImportPublicKey(IPublicKey publicKey)
        {
            // закодировать открытый ключ
            string oid = publicKey.KeyFactory.Oid; string typeBlob; byte[] blob; 
            // Each branch sets both typeBlob and blob, so the blob type passed to CNG always
            // matches the encoder that produced the bytes.
            if (oid == "1.2.840.113549.1.1.1")
            {
                typeBlob = NS.BCRYPT_RSAPUBLIC_BLOB; 
                blob = Blob.EncodeRSAPublic((ANSI.RSA.IPublicKey)publicKey); 
            }
            else if (oid == "1.2.840.10040.4.1")
            {
                typeBlob = NS.BCRYPT_DSA_PUBLIC_BLOB; 
                blob = Blob.EncodeDSA((ANSI.DSA.IParameters)publicKey.KeyFactory.Parameters, 
                    ((ANSI.DSA.IPublicKey)publicKey).Y, null); 
            }
            else if (oid == "1.2.840.10046.2.1")
            {
                typeBlob = NS.BCRYPT_DH_PUBLIC_BLOB; 
                blob = Blob.EncodeDH((ANSI.DH.IParameters)publicKey.KeyFactory.Parameters, 
                    ((ANSI.DH.IPublicKey)publicKey).Y, null); 
            }
            else throw new NotSupportedException(); 

            // импортировать временный ключ
            GCHandle pin = GCHandle.Alloc(blob, GCHandleType.Pinned); try { 
                // The pinned array keeps a fixed address while this call reads it, and the pin is
                // released in finally even if the import throws.
                return Handle.ImportKeyPair(null, NKeyHandle.Zero, typeBlob, 
                    pin.AddrOfPinnedObject(), (uint)blob.Length, 0, null, 0); 
            }
            finally { pin.Free(); }
        }
        // импортировать ключевую пару в контейнер
        public override NKeyHandle ImportKeyPair(CAPI.CNG.Container container, uint keyType, 
            int exportable, SubjectPublicKeyInfo pubInfo, PrivateKeyInfo privInfo)
        {
            // раскодировать ключи
            IPublicKey  publicKey  = PKI.DecodePublicKey (Factory, pubInfo ); 
            IPrivateKey privateKey = PKI.DecodePrivateKey(Factory, privInfo); 

            // хранилище контейнера
            CAPI.CNG.ProviderStore store = (CAPI.CNG.ProviderStore)container.Info.Store; 
            // The private key is decoded as well so its secret values can go into the blob. The
            // OID taken from the public key selects both the encoder and the blob type.
            string oid = publicKey.KeyFactory.Oid; byte[] blob; 

            // закодировать ключевую пару
            if (oid == "1.2.840.113549.1.1.1") blob = Blob.EncodeRSAPrivate((ANSI.RSA.IPrivateKey)privateKey); 

            else if (oid == "1.2.840.10040.4.1") blob = Blob.EncodeDSA(
                (ANSI.DSA.IParameters)publicKey.KeyFactory.Parameters, 
                ((ANSI.DSA.IPublicKey)publicKey).Y, ((ANSI.DSA.IPrivateKey)privateKey).X
            ); 
            else if (oid == "1.2.840.10046.2.1") blob = Blob.EncodeDH(
                (ANSI.DH.IParameters)publicKey.KeyFactory.Parameters, 
                ((ANSI.DH.IPublicKey)publicKey).Y, ((ANSI.DH.IPrivateKey)privateKey).X
            ); 
            else throw new NotSupportedException(); 

            // ParamAction is built from the raw pointer and length, and CreateKey runs inside this
            // try block, so the blob stays pinned for that whole call. Only RSA and DH reach the
            // ImportKeyPair path, which chooses between the full private RSA blob and the private
            // DH blob.
            GCHandle pin = GCHandle.Alloc(blob, GCHandleType.Pinned); try 
            {
                IntPtr ptrBlob = pin.AddrOfPinnedObject(); uint cbBlob = (uint)blob.Length; 

                // ключ DSA передается свойством создаваемого ключа
                if (oid == "1.2.840.10040.4.1") return store.CreateKey(container, NS.BCRYPT_DSA_ALGORITHM, 
                    keyType, exportable, new DSA.ParamAction(ptrBlob, cbBlob).Invoke, 0, container.Authentication); 

                // импортировать ключевую пару
                return store.ImportKeyPair(container, NKeyHandle.Zero, 
                    (oid == "1.2.840.113549.1.1.1") ? NS.BCRYPT_RSAFULLPRIVATE_BLOB : NS.BCRYPT_DH_PRIVATE_BLOB, 
                    ptrBlob, cbBlob, exportable, null, 0, container.Authentication
                ); 
            }
            finally { pin.Free(); }
        }
        // открытый ключ RSA
        public virtual SubjectPublicKeyInfo GetPublicKeyInfoRSA(NKeyHandle hPublicKey)
        {
            // v is {n, e}, so v[0] is the modulus and v[1] the public exponent.
            BigInteger[] v = Blob.DecodeRSA(hPublicKey.Export(NS.BCRYPT_RSAPUBLIC_BLOB, 0)); 

            return PKI.EncodePublicKey(new ANSI.RSA.PublicKey(new ANSI.RSA.KeyFactory(), v[0], v[1])); 
        }
        // открытый ключ DSA
        public virtual SubjectPublicKeyInfo GetPublicKeyInfoDSA(NKeyHandle hPublicKey)
        {
            // v is {p, q, g, y}: the first three become the Dss-Parms domain parameters, and v[3]
            // is the public value.
            BigInteger[] v = Blob.DecodeDSA(hPublicKey.Export(NS.BCRYPT_DSA_PUBLIC_BLOB, 0)); 

            IKeyFactory keyFactory = new ANSI.DSA.KeyFactory(
                new DssParms(new Integer(v[0]), new Integer(v[1]), new Integer(v[2]))); 

            return PKI.EncodePublicKey(new ANSI.DSA.PublicKey(keyFactory, v[3])); 
        }
        // открытый ключ DH
        public virtual SubjectPublicKeyInfo GetPublicKeyInfoDH(NKeyHandle hPublicKey)
        {
            BigInteger[] v = Blob.DecodeDH(hPublicKey.Export(NS.BCRYPT_DH_PUBLIC_BLOB, 0)); 

            // CNG не хранит q: для групп с безопасным простым q = (p - 1) / 2
            BigInteger q = (v[0] - BigInteger.One) >> 1; 

            // For example, p = 23 gives q = (23 - 1) >> 1 = 11. The two remaining domain parameter
            // fields are left null.
            IKeyFactory keyFactory = new ANSI.DH.KeyFactory(
                new DomainParameters(new Integer(v[0]), new Integer(v[1]), new Integer(q), null, null)); 

            return PKI.EncodePublicKey(new ANSI.DH.PublicKey(keyFactory, v[2])); 
        }
    }
}
