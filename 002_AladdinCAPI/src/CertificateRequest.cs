/*
 * Wraps a PKCS#10 certification request, decoding it from DER first when given raw bytes, and
 * works out the subject name, the extensions and the key usage once in the constructor. The
 * properties then return these stored values, or read straight from the decoded request.
 * Extensions come from the request attribute with the PKCS#9 extension-request identifier, and the
 * key usage comes from the key-usage extension inside it.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS10;
using Aladdin.ASN1.ISO.PKIX;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Aladdin.CAPI
{
    /**
     * Certificate request.
     */
    public class CertificateRequest
    {
        /**
         * Constructs certificate request.
         * @param encoded PKCS#10 request in DER-encoding.
         * @exception EncoingException if the encoding is incorrect.
         */
        public CertificateRequest(byte[] encoded)
            : this(new CertificationRequest(Encodable.Decode(encoded)))
        {
        }

        /**
         * Constructs certificate request.
         * @param request PKCS#10 request.
         */
        public CertificateRequest(CertificationRequest request)
        {
            this.request     = request;
            this.requestInfo = request.CertificationRequestInfo;
            this.subject     = new X500DistinguishedName(requestInfo.Subject.Encoded);

            // Find extensions
            extensions = null;
            
            // Only the first attribute with the extension-request type is used and the loop stops
            // there; if no attribute matches, extensions stays null.
            foreach (IEncodable attr in requestInfo.Attributes)
            {                
                Aladdin.ASN1.ISO.Attribute attribute = (Aladdin.ASN1.ISO.Attribute)attr;

                if (attribute.Type.Value == "1.2.840.113549.1.9.14")
                {
                    extensions = new Extensions(attribute);

                    break;
                }
            }
            // Get key usage
            keyUsage = KeyUsage.none;

            // Key usage stays none when there is no extension-request attribute or when it holds
            // no extensions.
            if (extensions != null && extensions.Length > 0)
            {
                IEncodable keyUsageExt = extensions["2.5.29.15"];
                
                if (keyUsageExt != null)
                {
                    // The key-usage bit string's flag value is cast directly to the KeyUsage enum.
                    keyUsage = (KeyUsage)(new BitFlags(keyUsageExt).Value);
                }
            }
        } 
      
        public byte[] Encoded 
        { 
            get { return request.Encoded; } 
        }
        
        public int Version 
        {
            get { return requestInfo.Version.Value.IntValue; }
        }
        
        public String SubjectName 
        {
            get { return subject.Name; } 
        }
        
        public SubjectPublicKeyInfo PublicKeyInfo 
        {
            get { return requestInfo.SubjectPKInfo; }
        }
        
        public KeyUsage KeyUsage 
        {
            get { return keyUsage; } 
        }
      
        /// <summary>
        /// Null when the request has no extension-request attribute, so callers must check before
        /// indexing it.
        /// </summary>
        public Extensions Extensions 
        {
            get { return extensions; } 
        }        

        // Request
        CertificationRequest request;
        
        // Request info
        CertificationRequestInfo requestInfo;

        // Subject
        X500DistinguishedName subject;

        // Key usage
        KeyUsage keyUsage;
        
        // Request extensions
        Extensions extensions;
    }
}
