/*
 * Wraps a sequence whose only described element is a RelativeDistinguishedNames list.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    public class DirectoryName : Sequence
    {
        private static readonly Item[] info;

        /// <summary>
        /// Passes an empty element array, so the sequence starts out with no elements.
        /// </summary>
        public DirectoryName()
            : base(info, new IEncodable[0])
        {
        }

        public DirectoryName(IEncodable encodable) : base(encodable, info)
        {
        }

        static DirectoryName()
        {
            info = new Item[] {
                new Item(ObjectCreator<RelativeDistinguishedNames>.Factory(), TypeUse.Implicit), // rdnSequence
            };
        }
    }
}
