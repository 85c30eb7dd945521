/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace MelmeLin
{
  public class MessageConvertor
  {
    public MessageConvertor()
    {
    }
  }
}
