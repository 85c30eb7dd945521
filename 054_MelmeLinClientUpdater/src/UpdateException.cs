using System;

namespace MelmeLin.Client.Updater
{
    /// <summary>
    /// Ошибка шага обновления; текст сообщения попадает в UpdateResult.xml и в окно прогресса
    /// </summary>
    [Serializable]
    public class UpdateException : Exception
    {
        public UpdateException(string message)
            : base(message)
        {
        }

        public UpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
