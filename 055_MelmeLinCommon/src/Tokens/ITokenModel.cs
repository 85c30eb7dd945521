/*
 * Token model catalog entry; its CaseType is a string, not the CaseType enum, and Applets is a
 * string array.
 */
namespace MelmeLin.Common.Tokens
{
  public interface ITokenModel
  {
    string Id { get; }
    string Name { get; }
    string FriendlyName { get; }
    string CaseType { get; }

    TokenType TokenType { get; }

    uint Memory { get; }

    string Color { get; }

    string[] Applets { get; }
    TokenFeature AdditionalFeatures { get; }

    string VisualID { get; }
  }
}
