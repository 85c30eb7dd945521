/*
 * Holds a path plus a package name, checksum and version string for each of the x86 and x64
 * architectures.
 */
namespace MelmeLin.Common.Updater
{
  public class PackageLocation
  {
    public string Path { get; set; }
    public string Package_X86 { get; set; }
    public string CheckSum_X86 { get; set; }
    public string Version_X86 { get; set; }
    public string Package_X64 { get; set; }
    public string CheckSum_X64 { get; set; }
    public string Version_X64 { get; set; }
  }
}
