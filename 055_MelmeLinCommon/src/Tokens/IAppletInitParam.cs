/*
 * Applet init parameter with a settable string Value, a default, integer Min and Max, and a type
 * name.
 */
namespace MelmeLin.Common.Tokens
{
  public interface IAppletInitParam
  {
    string Id { get; }
    string Description { get; }
    string Value { get; set; }
    string DefaultValue { get; }
    int Min { get; }
    int Max { get; }
    string ParamType { get; }
  }
}
