namespace Aladdin.ASN1.ISO.PKIX
{
    using Aladdin.ASN1;

    ///////////////////////////////////////////////////////////////////////////

    public class Name : Choice
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Name() : base(info)
        {
        }

        // Universal information
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<RelativeDistinguishedNames>.Factory(), TypeUse.Required),
        };
    }
}
