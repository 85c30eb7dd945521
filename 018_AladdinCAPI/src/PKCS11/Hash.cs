/*
 * Abstract base for token hashes: subclasses fix the mechanism and parameters through the
 * constructor and report the digest and block sizes.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.PKCS11
{
    public abstract partial class Hash : Algorithm, IHash
    {
        // вычислительная сессия
        private Session session;

        public abstract Int32 HashSize { get; }
        public abstract Int32 BlockSize { get; }

        // конструктор и деструктор
        protected Hash(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}
    }
}
