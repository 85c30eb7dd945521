/*
 * Represents a PKCS #12 secret bag as a sequence of a type identifier and a secret value under
 * context tag 0. One constructor wraps an existing encoding, and the other builds the pair from an
 * identifier string and a value.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS12.BT
{
    public class SecretBag : Sequence // SEQUENCE {...} // RFC 7292 (4.3)
    {
        public SecretBag(IEncodable encodable) : base(encodable, info) {}

        public SecretBag(string secretTypeId, IEncodable secretValue)
            : base(info, new IEncodable[]{new ObjectIdentifier(secretTypeId), secretValue}) {}

        public ObjectIdentifier SecretTypeId
        {
            get { return (ObjectIdentifier)this[0]; }
        }
        public IEncodable SecretValue
        {
            get { return this[1]; }
        }

        static SecretBag()
        {
            Item[] info = new Item[]
            {
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Normal,   Tag.Any),
                new Item(ImplicitCreator                 .Factory,   TypeUse.Explicit, Tag.Context(0))
            };
            SecretBag.info = info;

        }

        private static readonly Item[] info;
    }
}
