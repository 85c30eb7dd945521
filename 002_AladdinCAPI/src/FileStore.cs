using System;
using System.IO;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
////////////////////////////////////////////////////////////////////////////////
// FileStore
////////////////////////////////////////////////////////////////////////////////

public class FileStore : SoftwareStore
{
    // constructor
    public FileStore(SoftwareProvider provider) : base(provider) {}

    // store operations
    public override ContainerInfo GetContainerInfo(string name)
    {
        // get file info
        FileInfo info = new FileInfo(name);

        // build scope
        DirectoryScope scope = new DirectoryScope(info.DirectoryName);

        // create container
        return new ContainerInfo(this, info.FullName, scope, info.Name);
    }
    /// <summary>
    /// Any, System and User scopes yield an empty list rather than an error; any other scope that
    /// is not a DirectoryScope throws ArgumentException.
    /// </summary>
    public override string[] EnumerateContainers(IScope scope)
    {
        // check any scope
        if (scope.Equals(Scope.Any))
            return new string[0];

        // check scope
        if (scope.Equals(Scope.System))
            return new string[0];

        // check scope
        if (scope.Equals(Scope.User))
            return new string[0];

        // check type
        if (!(scope is DirectoryScope))
            throw new ArgumentException();

        // get directory info
        DirectoryInfo directory = new DirectoryInfo(((DirectoryScope)scope).Name);

        // return files
        return ((SoftwareProvider)Provider).EnumerateContainers(directory.FullName);
    }

    // container and stream
    protected override Stream CreateStream(ContainerInfo info)
    {
        // get directory info
        DirectoryInfo directory = new DirectoryInfo(((DirectoryScope)info.Scope).Name);

        // return stream
        return File.Open(Path.Combine(directory.FullName, info.Name), FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
    }
    /// <summary>
    /// Opens an existing file only, so a missing container throws instead of being created. Other
    /// handles may read while this one is open but none may write, whatever access is asked for.
    /// </summary>
    protected override Stream OpenStream(ContainerInfo info, FileAccess access)
    {
        // get directory info
        DirectoryInfo directory = new DirectoryInfo(((DirectoryScope)info.Scope).Name);

        // return stream
        return File.Open(Path.Combine(directory.FullName, info.Name), FileMode.Open, access, FileShare.Read);
    }
    /// <summary>
    /// File.Delete does not throw when the file is already gone, so deleting a missing container
    /// passes silently.
    /// </summary>
    protected override void DeleteStream(ContainerInfo info)
    {
        // get directory info
        DirectoryInfo directory = new DirectoryInfo(((DirectoryScope)info.Scope).Name);

        // delete file
        File.Delete(Path.Combine(directory.FullName, info.Name));
    }
    /// <summary>
    /// The stream is disposed here, which closes the file and releases its share lock.
    /// </summary>
    protected internal override void DisposeStream(Stream stream)
    {
        // close stream
        stream.Dispose();
    }
}

}// namespace Aladdin.CAPI
