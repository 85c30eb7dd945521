/*
 * Defines two exception types, one for security failures and one for transport failures, each
 * carrying a string Code alongside the message.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Transport
{
    [DataContract]
    public class ClientSecurityException : Exception
    {
        /// <summary>
        /// Code is the only member marked for data-contract serialization on this type.
        /// </summary>
        [DataMember]
        public string Code;

        public ClientSecurityException()
        {
        }

        public ClientSecurityException(string message, string code) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Code is left null when only an inner exception is wrapped.
        /// </summary>
        public ClientSecurityException(string message, Exception inner) : base(message, inner)
        {
        }
    }
    [DataContract]
    public class ClientTransportException : Exception
    {
        [DataMember]
        public string Code;

        public ClientTransportException()
        {
        }

        public ClientTransportException(string message, string code) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// As with the security exception, this overload never sets Code.
        /// </summary>
        public ClientTransportException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
