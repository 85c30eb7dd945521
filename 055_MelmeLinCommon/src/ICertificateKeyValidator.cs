using System;

namespace MelmeLin.Common
{
    /// <summary>
    /// Интерфейс проверки ключа электронной подписи на сертификате
    /// </summary>
    public interface ICertificateKeyValidator : IDisposable
    {
        /// <summary>
        /// Проверка тела сообщения на валидность подписи
        /// </summary>
        /// <param name="Body">тело сообщения</param>
        /// <returns>результат проверки</returns>
        bool Validate(byte[] Body);
    }
}
