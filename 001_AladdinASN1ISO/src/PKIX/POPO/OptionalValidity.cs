using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    /// <summary>
    /// Indicates the period of time the certificate is valid.</summary>
    ///
    /// <remarks>
    /// See <a href="http://tools.ietf.org/html/rfc4211">RFC 4211</a> for
    /// more information.</remarks> 

    [DebugAspect]

    public class OptionalValidity : Sequence
    {
        // Public constructor
         
        public OptionalValidity(IEncodable encodable) : base(encodable, info) {}

        // Public properties

        public VisibleString NotBefore
        {
            get { return (VisibleString)this[0]; }
        }

        public VisibleString NotAfter
        {
            get { return (VisibleString)this[1]; }
        }

        /// <summary>
        /// Both fields are optional and are told apart only by context tags 0 and 1, so either,
        /// both or neither may be present in an encoded record.
        /// </summary>
        private static readonly Item[] info = new Item[2]
        {
            new Item(ChoiceCreator<Time>.Factory(), TypeUse.Optional, Tag.Context(0)),
            new Item(ChoiceCreator<Time>.Factory(), TypeUse.Optional, Tag.Context(1))
        };
    }
}
