/*
 * Models the PKIX extension list and the AccessDescription pair as ASN.1 sequences. Extensions can
 * be built from an encoding, from values, or by merging the values of one attribute type. The
 * string indexer looks up an extension value by OID. AccessDescription decodes its two fields
 * using a static item table.
 */
using System.Collections.Generic;
using System.IO;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    public class Extensions : Sequence<Extension>
    {
        [DebugAspect] public Extensions(IEncodable encodable) : base(encodable) {}

        [DebugAspect] public Extensions(params Extension[] values) : base(values) {}

        [DebugAspect] public Extensions(Attribute attribute) :
            base(ExtractExtensions(attribute)) {}

        [DebugAspect]
        private static Extension[] ExtractExtensions(Attribute attribute)
        {
            // Any other attribute type throws InvalidDataException before any value is decoded.
            if (attribute.Type.Value != "1.2.840.113549.1.9.14") throw new InvalidDataException();
            List<Extension> list = new List<Extension>();
            // Each attribute value is read as an Extensions sequence, and their extensions are
            // joined in order.
            Set<Extensions> extns = new Set<Extensions>(attribute.Values);
            foreach (Extensions seq in extns) list.AddRange((IEnumerable<Extension>)seq);
            return list.ToArray();
        }

        public IEncodable this[string oid]
        {
            get
            {
                foreach (Extension extension in this)
                {
                    // The first matching extension wins, so later duplicates are never returned,
                    // and no match gives null.
                    if (extension.ExtnID.Value == oid) return extension.ExtnValue;
                }
                return null;
            }
        }
    }
}

namespace Aladdin.ASN1.ISO.PKIX.PE
{
    public class AccessDescription : Sequence
    {
        [DebugAspect] public AccessDescription(IEncodable encodable) : base(encodable, info) {}

        [DebugAspect]
        public AccessDescription(string accessMethod, IEncodable accessLocation) :
            base(info, new IEncodable[] { new ObjectIdentifier(accessMethod), accessLocation }) {}

        public ObjectIdentifier AccessMethod { get { return (ObjectIdentifier)this[0]; } }
        public IEncodable      AccessLocation { get { return this[1]; } }

        [DebugAspect]
        static AccessDescription()
        {
            // The item order sets the field positions: index 0 is the method OID and index 1 the
            // GeneralName choice, which the two properties read.
            info = new Item[]
            {
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Default),
                new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Default)
            };
        }

        private static readonly Item[] info;
    }
}
