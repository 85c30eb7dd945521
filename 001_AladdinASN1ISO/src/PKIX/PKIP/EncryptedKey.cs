using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    /// <summary>
    /// Handles the encrypted private key.</summary>
    ///
    /// <remarks>
    /// See <a href="http://tools.ietf.org/html/rfc4210">RFC 4210</a> for
    /// more information.</remarks>

    [DebugAspect]

    public class EncryptedKey : Choice
    {
        // Public constructor

        public EncryptedKey() : base(info) {}

        // Private data

        private static readonly Item[] info = new Item[2]
        {
            new Item(ObjectCreator<EncryptedValue          >.Factory(), TypeUse.Required, Tag.Any    ),
            new Item(ObjectCreator<PKCS.PKCS7.EnvelopedData>.Factory(), TypeUse.Required, Tag.Context(0))
        };
    }
}
