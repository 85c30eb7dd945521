/*
 * Declares the dual COM interface for reading a certificate's issuer and subject names, exporting
 * its encoding, and running Encrypt and VerifySign. Every member takes or returns BSTR strings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using System.Security.Permissions;


using Aladdin.ASN1;
using Aladdin.CAPI;

namespace Aladdin.CAPI.COM
{
    // интерфейс объекта
    [ComVisible(true)]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("DC5991C7-151E-3EF6-8065-5EE607801B51")]
    public interface ICertificate
    {
        /// <summary>
        /// The dispatch identifiers run from 1610743808 through 1610743814 in declaration order.
        /// Callers that bind by these numbers depend on them, so renumbering a member breaks them.
        /// </summary>
        [DispId(1610743808)]
        String Encode();

        String Issuer
        {
            [DispId(1610743809)]
            [ComVisible(true)]
            get;
        }

        String IssuerDN
        {
            [DispId(1610743810)]
            [ComVisible(true)]
            get;
        }        
        
        String Subject
        {
            [DispId(1610743811)]
            [ComVisible(true)]
            get;
        }
        
        String SubjectDN
        {
            [DispId(1610743812)]
            [ComVisible(true)]
            get;
        }

        [DispId(1610743813)]
        String Encrypt(
            [In, MarshalAs(UnmanagedType.BStr)]
            String data
        );

        [DispId(1610743814)]
        String VerifySign(
            [In, MarshalAs(UnmanagedType.BStr)]
            String data
        );
    }
}
