using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common
{
    /// <summary>
    /// Ошибка обновления клиента (загрузка или установка пакета обновления), с кодом ошибки.
    /// </summary>
    [Serializable]
    public class UpdateException : EAPException
    {
        public UpdateException(string msg, string ID)
            : base(msg, ID)
        {
        }

        public UpdateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
