/*
 * Lets a component hold callbacks that ask for a password from dialog settings or for input
 * fields; the fields callback takes a title and fields and returns an InputField array.
 */
namespace MelmeLin.Admin.Interfaces.UserInput
{
    public interface ICollectPassword
    {
        CollectPasswordDelegate RecievePassword { get; set; }
    }

    public interface ICollectFields
    {
        CollectFieldsDelegate RecieveFields { get; set; }
    }

    public delegate InputPasswordResult CollectPasswordDelegate(InputPasswordDialogSettings passwordDialogSettings);
    public delegate InputField[] CollectFieldsDelegate(string title, InputField[] fields);
}
