/*
 * A wizard that exposes a password it can read and write.
 */
namespace MelmeLin.Common.UI.Wizards
{
	public interface IPasswordWizard
	{
		string Password { get; set; }
	}
}
