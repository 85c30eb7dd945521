/*
 * A provider identified by its Id and Name.
 */
namespace MelmeLin.Common.Tokens
{
  public interface IProvider
  {
    string Id { get; }
    string Name { get; }
  }
}
