namespace MelmeLin.Client.Interfaces
{
    /// <summary>
    /// Типовые события.
    /// </summary>
    public class Events
    {
        /// <summary>
        /// Возникающее при к конфигурации приложения.
        /// </summary>
        public static string OnConfigurationChanged = @"MelmeLin.ConfigManager.Events.OnConfigurationChanged";
    }
}
