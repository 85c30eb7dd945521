/*
 * Four command classes with the same shape, each holding only a token id and an applet id, so they
 * differ only by type.
 */
namespace Aladdin.EMS.Client.UI
{
    /// <summary>
    /// Метка пункта меню апплета: токен и апплет, над которыми выполняется команда.
    /// </summary>
    public class UnlockTokenCommand
    {
        public string TokenId { get; set; }
        public string AppletId { get; set; }
    }

    /// <summary>
    /// Same two properties as UnlockTokenCommand; only the type name sets it apart.
    /// </summary>
    public class UnlockByPUKTokenCommand
    {
        public string TokenId { get; set; }
        public string AppletId { get; set; }
    }

    public class ChangeUserPINTokenCommand
    {
        public string TokenId { get; set; }
        public string AppletId { get; set; }
    }

    public class SetOrChangeDSPINTokenCommand
    {
        public string TokenId { get; set; }
        public string AppletId { get; set; }
    }
}
