using System;
using System.Runtime.Serialization;

namespace MelmeLin.Transport
{
    /// <summary>
    /// Описание ошибки сервера; ошибка неизвестного метода передается клиенту как WebException
    /// </summary>
    [DataContract]
    public class ServerFaultContract
    {
        public const string UnknownMethodExceptionType = "UnknownMethodException";

        [DataMember]
        public string ExceptionType { get; set; }

        [DataMember]
        public string CustomMessage { get; set; }
    }

    /// <summary>
    /// Отказ в доступе из-за сбоя транспорта
    /// </summary>
    public class EapAccessDeniedException : Exception
    {
        public EapAccessDeniedException(string message) : base(message) { }
    }

    /// <summary>
    /// Корень имен логгеров транспорта
    /// </summary>
    public static class CategoryNames
    {
    }
}
