/*
 * Declares certificate validation for a provider id, from raw bytes or an X509Certificate2,
 * returning success and status text.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common.Net35Extensions;

namespace MelmeLin.Interfaces
{
    public interface ICertificateValidator
    {
        bool Validate(byte[] CertificateBody, Guid providerId, out string Status);
                
        bool Validate(X509Certificate2 Certificate, Guid providerId, out string Status);
    }
}
