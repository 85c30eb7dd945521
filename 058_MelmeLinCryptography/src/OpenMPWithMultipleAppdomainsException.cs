/*
 * Exception type with only a parameterless constructor and the constructor that serialization
 * needs.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Cryptography
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// Used when an instance is deserialized; it restores state through the base Exception.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public OpenMPWithMultipleAppdomainsException() { }
    }
}
