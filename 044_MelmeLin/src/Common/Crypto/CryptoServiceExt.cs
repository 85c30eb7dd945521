/*
 * Extends the crypto service with key-pair generation that names an algorithm, and with an export
 * variant that returns the generated pair as bytes and takes a backup password. It also gives
 * access to the current-user and local-machine stores. KeyPairSpecification bundles generation
 * parameters, and TokenKeyPairExt records the algorithm, DS-PIN requirement and key size of a
 * pair, turning them back into a specification.
 */
using System;
using SYRERIX.Common;
using Aladdin.CAPI;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;


namespace MelmeLin.Common.Crypto
{
    public enum AlgTypeEnum
    {
        /// <summary>
        /// DEFAULT is 0, so a default-initialized KeyPairSpecification has AlgorithmType DEFAULT.
        /// </summary>
        DEFAULT = 0x00000000,
        RSA = 0x00000001,
        GOST_3410_2001 = 0x00000002,
        GOST_3410_2012_256 = 0x00000003,
        GOST_3410_2012_512 = 0x00000004
    }

    public interface ICryptoServiceExt : ICryptoService
    {
        ITokenKeyPairExt GenerateKeyPair(IPhysicalToken token, String providerName, KeySpecs keySpec, int keySize, String containerName, AlgTypeEnum algType);

        ITokenKeyPairExt GenerateKeyPairWithExport(
            IPhysicalToken token, 
            String providerName, 
            KeySpecs keySpec, 
            int keySize, 
            String containerName,
            String backupPassword, 
            out byte[] exportedKeyPair,
            AlgTypeEnum algType);

        ITokenKeyPairExt GenerateKeyPair(IPhysicalToken token, KeyPairSpecification keyPairSpecification);

        IPhysicalToken GetCurrentUserStore();

        IPhysicalToken GetLocalMachineStore();
    }

    public struct KeyPairSpecification
    {
        public String              ProviderName;
        public String              ContainerName;
        /// <summary>
        /// PublicKeySize and IsDsPinRequired are nullable, so a specification can carry no value
        /// for them.
        /// </summary>
        public Int32?              PublicKeySize;
        public KeySpecs            KeySpecification;
        public AlgTypeEnum         AlgorithmType;
        public Boolean?            IsDsPinRequired;
    }

    public interface ITokenKeyPairExt : ITokenKeyPair
    {
        AlgTypeEnum AlgType { get; }
        Boolean? IsDsPinRequired { get; }
        Int32?  PublicKeySize { get; }

        KeyPairSpecification ToKeyPairSpecification();
    }

    public class TokenKeyPairExt : TokenKeyPair, ITokenKeyPairExt
    {
        public AlgTypeEnum AlgType
        {
            get;
            // The setters are internal, so only code in this assembly can assign these properties.
            internal set;
        }

        public Boolean? IsDsPinRequired
        {
            get;
            internal set;
        }

        public Int32? PublicKeySize
        {
            get;
            internal set;
        }

        /// <summary>
        /// Copies every field back, taking the provider's Name, so the result has the shape that
        /// GenerateKeyPair(token, specification) accepts.
        /// </summary>
        public KeyPairSpecification ToKeyPairSpecification()
        {
            return new KeyPairSpecification
            {
                AlgorithmType = this.AlgType,
                ContainerName = this.ContainerName,
                IsDsPinRequired = this.IsDsPinRequired,
                KeySpecification = this.KeySpecs,
                ProviderName = this.Provider.Name,
                PublicKeySize = this.PublicKeySize
            };
        }
    }
}
