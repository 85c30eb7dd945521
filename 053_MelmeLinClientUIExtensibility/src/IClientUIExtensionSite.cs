namespace MelmeLin.Common.UI.Extensions
{
    /// <summary>
    /// Место расширений клиентского UI (главное окно клиента)
    /// </summary>
    public interface IClientUIExtensionSite
    {
    }
}
