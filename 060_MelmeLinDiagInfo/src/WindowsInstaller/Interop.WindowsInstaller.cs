/*
 * These are late-bound COM dispatch declarations for the Windows Installer automation object,
 * marked TypeIdentifier as embedded interop types. Installer exposes the product code list and a
 * ProductInfo lookup. StringList turns that list into a .NET enumeration.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WindowsInstaller
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("000C1090-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Installer
    {
        /// <summary>
        /// Dispatch member 18 reads a named attribute of a product, keyed by product code, and
        /// returns it as a BSTR string.
        /// </summary>
        [DispId(18)]
        [IndexerName("ProductInfo")]
        string this[[In, MarshalAs(UnmanagedType.BStr)] string Product, [In, MarshalAs(UnmanagedType.BStr)] string Attribute]
        {
            [DispId(18)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(35)]
        StringList Products
        {
            [DispId(35)]
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("000C1095-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    [TypeIdentifier]
    public interface StringList : IEnumerable
    {
        /// <summary>
        /// Dispatch id -4 is DISPID_NEWENUM. The custom marshaler wraps the returned COM
        /// IEnumVARIANT as a .NET IEnumerator, so foreach works over the product codes.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
