/*
 * Maps algorithm object identifiers to implementations for the STB 1176.2 and GOST 28147 families.
 * GetKeyFactory and CreateGenerator recognize the same two key identifiers, and CreateGenerator
 * tests keyFactory.Oid against them. CreateAlgorithm first picks a branch by the requested
 * interface type, then compares the identifier inside that branch. Requests it does not match go
 * to the base factory. The static Instance is a shared instance, while the public constructor
 * still allows separate ones.
 */
using System;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using Aladdin.Logging; 

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI;
using Aladdin.CAPI.STB.Elbezo.GOST28147;
using Aladdin.CAPI.STB.Elbezo.STB11762;

namespace Aladdin.CAPI.STB.Elbezo
{
    ///////////////////////////////////////////////////////////////////////////
    // фабрика алгоритмов
    ///////////////////////////////////////////////////////////////////////////
    public sealed class Factory : CAPI.Factory
	{
        // тождественность фабрики
        public new static readonly Factory Instance = new Factory();

        // конструктор
        public Factory() {}

        // идентификаторы алгоритмов
        public override string[] Keys { get { return new string[] {
            "1.3.6.1.4.1.12656.1.33", "1.3.6.1.4.1.12656.1.37"}; } }

        // получить фабрику ключей
        public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            // Reading Algorithm.Value throws if parameters is null, so callers must always supply
            // an identifier.
            switch (parameters.Algorithm.Value)
            {
            case "1.3.6.1.4.1.12656.1.33":
                // Both key identifiers build the same key factory type, passing the identifier and
                // its raw parameters through unchanged.
                return new STB11762.KeyFactory(
                    parameters.Algorithm.Value, parameters.Parameters); 
            case "1.3.6.1.4.1.12656.1.37": return new STB11762.KeyFactory(
                parameters.Algorithm.Value, parameters.Parameters);
            }
            // Unknown identifiers return null here instead of deferring to the base factory, so
            // callers must check for null.
            return null;
        }
        // сгенерировать ключевую пару
        public override IKeyPairGenerator CreateGenerator(
            IKeyFactory keyFactory, IRand rand)
        {
            // Both identifiers build the same generator, which receives this factory and the key
            // factory that was passed in.
            if (keyFactory.Oid == "1.3.6.1.4.1.12656.1.33") 
                return new STB11762.KeyPairGenerator(rand, this, keyFactory);
            if (keyFactory.Oid == "1.3.6.1.4.1.12656.1.37") 
                return new STB11762.KeyPairGenerator(rand, this, keyFactory);
            
            // Any key factory with another Oid gets null, again without consulting the base
            // factory.
            return null;
        }
        // получить алгоритм
        public override IAlgorithm CreateAlgorithm(
            AlgorithmIdentifier parameters, Type type, params object[] context)
        {
            // идентификатор алгоритма
            string oid = parameters.Algorithm.Value; 

            // Types are compared with exact equality, so a request for any type other than these
            // listed interfaces skips every branch and reaches the base factory.
            if (type == typeof(IHash))
            {
                // хэширование BelT
                if (oid == "1.3.6.1.4.1.12656.1.42") return new CAPI.STB.BELT.Hash(); 

                // The STB 1176.1 hash is constructed with a fixed 32-byte array.
                if (oid == "1.3.6.1.4.1.12656.1.10") 
                    return new CAPI.STB.STB11761.Hash(new byte[] {
                    170, 170, 170, 170, 170, 170, 170, 170, 
                    170, 170, 170, 170, 170, 170, 170, 170, 
                    170, 170, 170, 170, 170, 170, 170, 170, 
                    170, 170, 170, 170, 170, 170, 170, 170 }); 
            }
            else if (type == typeof(IMac))
            {
                // The parameters field is decoded as an object identifier, and its value becomes
                // the S-box identifier that Imito resolves through SBoxReference.
                if (oid == "1.3.6.1.4.1.12656.1.34")
                    return new GOST28147.Imito(new ObjectIdentifier(
                        parameters.Parameters).Value, new byte[8]); 
            }
            else if (type == typeof(ICipher))
            {
                // Cipher parameters are decoded only for the two cipher OIDs handled below;
                // other cipher OIDs go on to the base factory.
                CipherParameters p = (oid == "1.3.6.1.4.1.12656.1.34.1.1" || oid == "1.3.6.1.4.1.12656.1.34.1.2") ?
                    new CipherParameters(parameters.Parameters) : null;

                // Here p is non-null because it was decoded for exactly this identifier and the
                // next one, which both read the parameter set and IV from it.
                if (oid == "1.3.6.1.4.1.12656.1.34.1.1") 
                    return new GOST28147.BlockCipher(
                        p.ParamSet.Value, CipherMode.CFB, PaddingMode.None,
                        p.IV.Value); 

                // This variant differs from the previous one only by ISO 9797 padding, so input
                // need not be block-aligned.
                if (oid == "1.3.6.1.4.1.12656.1.34.1.2") 
                    return new GOST28147.BlockCipher(
                        p.ParamSet.Value, CipherMode.CFB, PaddingMode.ISO_9797, 
                        p.IV.Value); 
            }
            else if (type == typeof(IKeyWrap))
            {
                // As with the MAC, the parameters field is read as an object identifier naming the
                // S-box set.
                if (oid == "1.3.6.1.4.1.12656.1.44")
                    return new GOST28147.KeyWrap(new ObjectIdentifier(
                        parameters.Parameters).Value); 
            }
            else if (type == typeof(ISignHash))
            {
                // Both identifiers yield the same hash-signing implementation, and 1.35 is handled
                // identically in VerifyHash below.
                if (oid == "1.3.6.1.4.1.12656.1.31") 
                    return new STB11762.SignHash(); 
                if (oid == "1.3.6.1.4.1.12656.1.35") 
                    return new STB11762.SignHash(); 
            }
            else if (type == typeof(IVerifyHash))
            {
                if (oid == "1.3.6.1.4.1.12656.1.31") 
                    return new STB11762.VerifyHash(); 
                if (oid == "1.3.6.1.4.1.12656.1.35") 
                    return new STB11762.VerifyHash(); 
            }
            else if (type == typeof(ISignData))
            {
                // Each identifier selects a different inner data-signing type through the generic
                // argument, and the verify branch mirrors these three pairs.
                if (oid == "1.3.6.1.4.1.12656.1.40") 
                    return new STB11762.SignData<
                    CAPI.STB.STB11762.SignData>(); 
                if (oid == "1.3.6.1.4.1.12656.1.36") 
                    return new STB11762.SignData<
                    CAPI.STB.STB11762.SignDataProSTB11761>(); 
                if (oid == "1.3.6.1.4.1.12656.1.43") 
                    return new STB11762.SignData<
                    CAPI.STB.STB11762.SignDataProBELT>(); 
            }
            else if (type == typeof(IVerifyData))
            {
                if (oid == "1.3.6.1.4.1.12656.1.40") 
                    return new STB11762.VerifyData<
                    CAPI.STB.STB11762.VerifyData>(); 
                if (oid == "1.3.6.1.4.1.12656.1.36") 
                    return new STB11762.VerifyData<
                    CAPI.STB.STB11762.VerifyDataProSTB11761>(); 
                if (oid == "1.3.6.1.4.1.12656.1.43") 
                    return new STB11762.VerifyData<
                    CAPI.STB.STB11762.VerifyDataProBELT>(); 
            }
            else if (type == typeof(IKeyTransmit))
            {
                // Both identifiers map to one KeyTransmit, matched by KeyRecieve below for the
                // receiving side.
                if (oid == "1.3.6.1.4.1.12656.1.32") 
                    return new STB11762.KeyTransmit(); 
                if (oid == "1.3.6.1.4.1.12656.1.32.10.1") 
                    return new STB11762.KeyTransmit(); 
            }
            else if (type == typeof(IKeyRecieve))
            {
                if (oid == "1.3.6.1.4.1.12656.1.32") 
                    return new STB11762.KeyRecieve(); 
                if (oid == "1.3.6.1.4.1.12656.1.32.10.1") 
                    return new STB11762.KeyRecieve(); 
            }
            // A matching type with an unknown identifier also ends up here, and the context
            // arguments are not passed along.
            return base.CreateAlgorithm(
                parameters, type);
        }
    }
}
