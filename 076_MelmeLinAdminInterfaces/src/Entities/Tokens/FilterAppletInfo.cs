/*
 * Pairs an applet's name with the text shown for it.
 */
namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
    public class FilterAppletInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
