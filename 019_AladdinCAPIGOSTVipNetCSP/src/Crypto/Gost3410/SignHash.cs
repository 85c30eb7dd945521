/*
 * Adapts the inherited provider signer by overriding three details: a fixed algorithm number,
 * creation of the hash object and the byte order of the result. EncodeSignature returns a reversed
 * copy, so a result 01 02 03 comes back as 03 02 01 and the caller's array is left unchanged.
 */
using System;
using Aladdin.CAPI.CSP;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
    //////////////////////////////////////////////////////////////////
    // Алгоритм вычисления подписи

    public class SignHash : Aladdin.CAPI.CSP.SignHash
    {
        ///////////////////////////////////////////////////////////////
        // Конструктор

        public SignHash(Provider provider) : base(provider) {}

        /////////////////////////////////////////////////////////////
        // Идентификатор алгоритма

        protected override uint AlgID 
        { 
            // The number is constant, so every instance reports it whatever the key or its
            // parameters.
            get { return 11811; } 
        }                                      

        /////////////////////////////////////////////////////////////
        // Создать алгоритм хэширования

        protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier hashAgorithm)
        {
            // Any other hash algorithm throws, and its parameters are never checked; an accepted
            // request opens a provider hash object on the given context with no key and zero
            // flags.
            if (hashAgorithm.Algorithm.Value != "1.2.643.2.2.9")
                throw new NotSupportedException();

            // создать алгоритм хэширования
            return hContext.CreateHash(32798, KeyHandle.Zero, 0);
        }

        /////////////////////////////////////////////////////////////
        // Закодировать подпись 

        protected override byte[] EncodeSignature(IKeyFactory keyFactory, byte[] signature)
        {
            // скопировать данные
            signature = (byte[])signature.Clone();

            // перевернуть массив
            Array.Reverse(signature); return signature;
        }
    }
}
