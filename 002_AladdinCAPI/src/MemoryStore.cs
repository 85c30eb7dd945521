/*
 * Exposes one caller-supplied MemoryStream as a single container of a software store. Any
 * container name maps to that same stream, with an identifier fixed at construction. Creating and
 * opening both hand back the same stream object rewound to its start. Deleting and disposing do
 * nothing, so the stream stays open and usable after each call.
 */
using System;
using System.IO;

using PostSharp.Aspects;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////////
// Контейнеры в памяти
///////////////////////////////////////////////////////////////////////////////
public class MemoryStore : SoftwareStore
{
// Конструктор
[PublicAspect]
public MemoryStore(SoftwareProvider provider, MemoryStream stream) 
    : base(provider)
{
    // The GUID is generated once, so repeated GetContainerInfo calls report the same identifier.
    this.stream = stream; guid = Guid.NewGuid();
}

// Поток данных
public MemoryStream Stream { get { return stream; } }

// Атрибуты контейнера
[PublicAspect]
public override ContainerInfo GetContainerInfo(string name)
{
    return 
        new MemoryContainerInfo(this, guid.ToString(), stream);
}

// Перечислить контейнеры
[PublicAspect]
public override string[] EnumerateContainers(IScope scope)
{ 
    // Enumeration returns no names even though GetContainerInfo answers any name.
    return new string[0];
}

// Создать поток
[PublicAspect]
protected override Stream CreateStream(ContainerInfo info)
{
    Stream guard = ((MemoryContainerInfo)info).Stream; 
    
    // Rewinding makes each use start at offset zero, even after an earlier read or write left the
    // position at the end.
    guard.Position = 0; return guard;
}

// Открыть поток
[PublicAspect]
protected override Stream OpenStream(ContainerInfo info, FileAccess access) 
{
    Stream guard = ((MemoryContainerInfo)info).Stream;
    
    guard.Position = 0; return guard;
}

// Удалить контейнер
[PublicAspect]
protected override void DeleteStream(ContainerInfo info) {}

// Освободить поток
[PublicAspect]
protected internal override void DisposeStream(Stream stream) {}

// Поток данных и идентификатор контейнера
private MemoryStream stream; private Guid guid;
}
}
