/*
 * A token file system tree: directories link to their parent and children, files link to their
 * directory, and each has a TokenAuthType for read and write.
 */
namespace MelmeLin.Common.Tokens
{
  public interface ITokenDir
  {
    string Name { get; }
    string DisplayName { get; }
    ITokenDir Parent { get; }
    ITokenDir[] Childs { get; }

    TokenAuthType ReadAccess { get; }
    TokenAuthType WriteAccess { get; }
  }

  public interface ITokenFile
  {
    ITokenDir Dir { get; }
    string FileName { get; }
    string DisplayName { get; }
    int Size { get; }
    TokenAuthType ReadAccess { get; }
    TokenAuthType WriteAccess { get; }
  }
}
