/*
 * Exposes a COM-creatable entry object whose one method builds a Factory from a locale identifier
 * and a file name. COM clients start here and reach certificates and private keys through the
 * returned IFactory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using System.Security.Permissions;


using System.Globalization;

using Aladdin.Logging;

namespace Aladdin.CAPI.COM
{
    // интерфейс объекта
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("DD3B3FE8-F58D-30DD-8898-8D0A5F41040C")]
    public interface IEntry
    {
        [DispId(1610743808)]
        IFactory CreateFactory(int LCID, String fileName);
    }

    // идентификатор и реализация COM-объекта
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("901B2649-EFB7-47D8-9063-6881B7E3A449")]
    [ProgId("Aladdin.CAPI.COM.Entry.v4.0")]
    public class Entry : IEntry
    {
        [PublicAspect]
        public Entry() {}

        // создание фабрики
        [PublicAspect]
        public virtual IFactory CreateFactory(int lcid, String fileName)
        {
            // new CultureInfo(lcid) throws for an unknown or unsupported locale identifier, so a
            // bad LCID fails before any Factory is constructed.
            return new Factory( // задать культуру
                new CultureInfo(lcid), fileName);
        }
    }
}
