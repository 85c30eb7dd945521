/*
 * Abstract base for token MACs: subclasses give the mechanism and the output and key sizes, and
 * may supply a key template, which is null by default.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.PKCS11
{
    public abstract partial class Mac : Algorithm, IMac
    {
        // вычислительная сессия
        private Session session;
        
        // ключи вычислительной сессии
        private SessionObject sessionKey;

        // свойства
        public abstract Int32 HashSize { get; }
        /// <summary>
        /// In bytes; KeySizes is built from it.
        /// </summary>
        public abstract Int32 KeySize { get; }

        // конструктор и деструктор
        protected Mac(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        // атрибуты ключа
        protected virtual IAttribute[] KeyAttributes
        {
            get { return null; }
        }

        // допустимые размеры
        public virtual Int32[] KeySizes
        {
            // A fresh one-element array built from KeySize on each call.
            get { return new Int32[] { KeySize }; }
        }
    }
}
