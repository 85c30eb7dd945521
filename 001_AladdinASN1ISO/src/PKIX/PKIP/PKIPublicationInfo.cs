/*
 * Pairs an integer action with a PubInfos list as a two-element ASN.1 SEQUENCE, either decoded
 * from an encodable or built from supplied values, both against one static table.
 */
using System;

namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    [Aladdin.Logging.DebugAspect]
    public class PKIPublicationInfo : Sequence
    {
        // constructors
        public PKIPublicationInfo(IEncodable encodable) : base(encodable, info) {}

        /// <summary>
        /// The array order must match the table entries, integer first and list second.
        /// </summary>
        public PKIPublicationInfo(Integer action, PubInfos pubInfos) : 
            base(info, new IEncodable[] { action, pubInfos }) {}

        // public properties
        public Integer  Action   { get { return (Integer)this[0];  } }
        /// <summary>
        /// The list entry is implicitly tagged without a context tag.
        /// </summary>
        public PubInfos PubInfos { get { return (PubInfos)this[1]; } }

        // private fields
        static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<Integer>.Factory(),    TypeUse.Explicit),
            new Item(ObjectCreator<PubInfos>.Factory(),   TypeUse.Implicit)
        };
    }
}
