/*
 * Represents an ASN.1 SEQUENCE of four parts: an integer version, an optional key-derivation
 * algorithm identifier tagged context [0], a key-encryption algorithm identifier and an
 * octet-string encrypted key. One constructor decodes an existing encodable against the shared
 * static item table. The other builds the sequence from the four values in table order. The
 * properties read elements by position and cast them to the type listed in the table.
 */
using System;
using Aladdin.Logging;
using PostSharp.Aspects;

using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    /// <summary>Информация о паролевом получателе.</summary>
    [Debug]
    [BerConstructed]
    public class PasswordRecipientInfo : Sequence
    {
        // Информация
        private static readonly Item[] info;

        /// <summary>Создает закодированное значение.</summary>
        /// <param name="encodable">Закодированное значение.</param>
        public PasswordRecipientInfo(IEncodable encodable) : base(encodable, info) {}

        /// <summary>Инициализирует информацию.</summary>
        /// <param name="version">Версия.</param>
        /// <param name="keyDerivationAlgorithm">Алгоритм разработки ключа.</param>
        /// <param name="keyEncryptionAlgorithm">Алгоритм шифрования ключа.</param>
        /// <param name="encryptedKey">Зашифрованный ключ.</param>
        public PasswordRecipientInfo(Integer version, AlgorithmIdentifier keyDerivationAlgorithm,
            AlgorithmIdentifier keyEncryptionAlgorithm, OctetString encryptedKey)
            : base(info, new IEncodable[] { version, 
                keyDerivationAlgorithm, keyEncryptionAlgorithm, encryptedKey }) {}

        /// <summary>Версия.</summary>
        public Integer Version { get { return (Integer)this[0]; } }

        /// <summary>Алгоритм разработки ключа.</summary>
        public AlgorithmIdentifier KeyDerivationAlgorithm
        {
            // Position 1 is the optional context [0] entry in the item table.
            get { return (AlgorithmIdentifier)this[1]; }
        }

        /// <summary>Алгоритм шифрования ключа.</summary>
        public AlgorithmIdentifier KeyEncryptionAlgorithm
        {
            // Position 2 is the required key-encryption algorithm.
            get { return (AlgorithmIdentifier)this[2]; }
        }

        /// <summary>Зашифрованный ключ.</summary>
        public OctetString EncryptedKey
        {
            // Position 3 is the last entry in the table.
            get { return (OctetString)this[3]; }
        }

        /// <summary>
        /// The runtime runs this static constructor before the first instance is created, so both
        /// instance constructors pass base a filled table.
        /// </summary>
        static PasswordRecipientInfo()
        {
            // The order of these entries fixes the indexes that the properties cast from, so
            // reordering them would break those casts.
            info = new Item[]
            {
                new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required, Tag.Any),
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory(),
                    TypeUse.Optional, Tag.Context(0)),
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required, Tag.Any),
                new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Required, Tag.Any)
            };
        }
    }
}
