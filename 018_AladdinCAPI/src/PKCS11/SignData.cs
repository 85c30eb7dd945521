/*
 * Provides base classes for signing and verifying on a token, for both precomputed hashes and
 * streamed data. Each class has a virtual hook that converts between the token's signature bytes
 * and the library's encoding; by default it returns the bytes as given. SignData.Finish reads the
 * token's result with a length query followed by a fill. It then encodes the result with the
 * signing key's factory and disposes the session key and the session.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.PKCS11
{
    public partial class SignHash : Algorithm, ISignHash
    {
        protected SignHash(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        /// <summary>
        /// Override to re-encode the raw token signature; the key factory is passed so the encoding
        /// can depend on the key's parameters.
        /// </summary>
        protected virtual Byte[] EncodeSignature(IKeyFactory keyFactory, Byte[] signature)
        {
            return signature;
        }
    }

    public partial class VerifyHash : Algorithm, IVerifyHash
    {
        protected VerifyHash(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        /// <summary>
        /// Inverse hook of EncodeSignature: turns an encoded signature back into the byte form
        /// handed to the token.
        /// </summary>
        protected virtual Byte[] DecodeSignature(IKeyFactory keyFactory, Byte[] signature)
        {
            return signature;
        }
    }

    public abstract partial class SignData : Algorithm, ISignData
    {
        // личный ключ и его фабрика
        private IPrivateKey key;

        // вычислительная сессия
        private Session session;
        
        // ключи вычислительной сессии
        private SessionObject sessionKey;

        // конструктор и деструктор
        public SignData(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        // закодировать подпись
        protected virtual Byte[] EncodeSignature(IKeyFactory keyFactory, Byte[] signature)
        {
            return signature; 
        }

        // завершить подписывание
        public virtual Byte[] Finish(IRand rand)
        {
            // результат операции
            Byte[] signature = null;

            // Relies on session and key having been set before Finish. The first SignFinal, with a
            // null buffer, returns only the required length. Example: if it reports 64 and the
            // second call writes 64, the resize changes nothing; a smaller second size trims the
            // buffer.
            try
            {
                // определить длину результата
                UInt32 size = provider.Module.SignFinal(session.Handle, null, 0);

                // проверить длину результата
                if (size == 0) return new Byte[] {};

                // выделить буфер для результата
                signature = new Byte[size] ;
                
                // выполнить операцию
                size = provider.Module.SignFinal(session.Handle, signature, 0);

                // изменить размер результата
                Array.Resize(ref signature, (Int32)size);

                // закодировать подпись
                signature = EncodeSignature(key.KeyFactory, signature);

                // вернуть результат
                return signature;
            }
            finally
            {
                // Runs on success, on the early return for size 0 and on exceptions, so once
                // Finish is called the session objects are disposed whatever happens.
                if (sessionKey != null) sessionKey.Dispose();

                if (session != null) session.Dispose();
            }
        }
    }

    public abstract partial class VerifyData : Algorithm, IVerifyData
    {
        // публичный ключ и его фабрика
        private IPublicKey key;

        // вычислительная сессия
        private Session session;
        
        // ключи вычислительной сессии
        private SessionObject sessionKey;

        // закодированная подпись
        private Byte[] signature;

        // конструктор и деструктор
        public VerifyData(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        // раскодировать подпись
        protected virtual Byte[] DecodeSignature(IKeyFactory keyFactory, Byte[] signature)
        {
            return signature; 
        }
    }
}
