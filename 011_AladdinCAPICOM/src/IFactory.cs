/*
 * Declares the COM interfaces for private keys and for the factory that decodes certificates and
 * keys from strings, enumerates them filtered by KeyUsage, offers a selection dialog, and searches
 * a key array. Factory members hand out ICertificate and IPrivateKey objects, and a private key
 * leads on to its certificate. So clients move from IFactory down to individual keys and
 * certificates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using System.Security.Permissions;


using Aladdin.ASN1;
using Aladdin.CAPI;

namespace Aladdin.CAPI.COM
{
    [ComVisible(true)]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("4B96B2D7-F3B3-30D7-B22A-2778893D1936")]
    public interface IPrivateKey
    {
        [DispId(1610743808)]
        String Encode();
        
        ICertificate Certificate
        {
            [DispId(1610743809)]
            [ComVisible(true)]
            get; 
        }
        	
        String ProviderName
        {
            [DispId(1610743810)]
            [ComVisible(true)]
            get;
        }

        String ContainerName
        {
            [DispId(1610743811)]
            [ComVisible(true)]
            get;
        }

        /// <summary>
        /// Declared with a setter only, so a client can supply a password through COM but can never
        /// read one back.
        /// </summary>
        String Password
        {
            [DispId(1610743812)]
            [ComVisible(true)] set;
        }

        [DispId(1610743813)]
        String Decrypt(
            [In, MarshalAs(UnmanagedType.BStr)]
            String data,
            [In] bool GUI
        );

        [DispId(1610743814)]
        String SignData(
            [In, MarshalAs(UnmanagedType.BStr)]
            String data,
            [In] bool GUI
        );
    }
    // интерфейс объекта
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("EDF63503-2724-38A1-9676-137959BB92A1")]
    public interface IFactory
    {
        Int32 LCID
        {
            [DispId(1610743808)]
            [ComVisible(true)]
            get; 
        }
            
        [DispId(1610743809)]
        ICertificate DecodeCertificate(
	    [In, MarshalAs(UnmanagedType.BStr)]
	    String encodedCertificate
        );
	    
        [DispId(1610743810)]
        IPrivateKey DecodePrivateKey(
            [In, MarshalAs(UnmanagedType.BStr)]
            String encodedPrivateKey
        );

        /// <summary>
        /// Returned as a SAFEARRAY of VT_DISPATCH, so late-bound clients receive an array of
        /// IDispatch pointers, each usable as ICertificate.
        /// </summary>
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        ICertificate[] EnumerateCertificates(
            [In, MarshalAs(UnmanagedType.BStr)]
            String directory,
            [In]
            KeyUsage KeyUsage
        );

        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        IPrivateKey[] EnumeratePrivateKeys(
            [In]
            KeyUsage KeyUsage,
            [In]
            bool system
        );
 
        // выбор диалоговым окном     
        [DispId(1610743813)]
        IPrivateKey SelectPrivateKey(
            [In]
            IntPtr hwnd,
            [In]
            KeyUsage KeyUsage,
            [In, MarshalAs(UnmanagedType.BStr)]
            String product
        );

        /// <summary>
        /// Takes its key array with the same SAFEARRAY of VT_DISPATCH marshaling that
        /// EnumeratePrivateKeys returns, so that result can be passed straight back in.
        /// </summary>
        [DispId(1610743814)]
        Int32 FindPrivateKey(
            [In, MarshalAs(UnmanagedType.BStr)]
            String data,
            [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
            IPrivateKey[] privateKeys
        );
    }
 
    /// <summary>
    /// Each basic value is a distinct power of two from 1 to 256, so usages combine with bitwise OR
    /// and are tested with AND.
    /// </summary>
    [ComVisible(true)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("344234F8-4CD6-3BAF-B47E-AF5E63F639C8")]
    public enum KeyUsage
    {
        none                = 0,
        digitalSignature    = 1,
        nonRepudiation      = 2,
        keyEncipherment     = 4,
        dataEncipherment    = 8,
        keyAgreement        = 16,
        /// <summary>
        /// Combines two bits: keyEncipherment 4 | keyAgreement 16 gives 20.
        /// </summary>
        keyExchange         = keyEncipherment |
                              keyAgreement,
        certificateSignature= 32,
        crlSignature        = 64,
        /// <summary>
        /// Combines three bits: digitalSignature 1 | certificateSignature 32 | crlSignature 64
        /// gives 97.
        /// </summary>
        dataSignature       = digitalSignature     |
                              certificateSignature |
                              crlSignature,
        encipherOnly        = 128,
        decipherOnly        = 256 
    }
}
