/*
 * Models a NoticeReference from a certificate policy qualifier: an organization display text plus
 * a Sequence of notice numbers, laid out by the info table and read back by position.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.QT
{
    //
    // NoticeReference ::= Sequence
    // {
    //     organization  DisplayText,
    //     noticeNumbers Sequence<Integer>
    // }
    // 
    public class NoticeReference: Sequence
    {
        [DebugAspect]
        public NoticeReference(IEncodable encodable) : base(encodable, info) {}

        [DebugAspect]
        public NoticeReference(OctetString organization, Sequence<Integer> noticeNumbers) : 
            base(info, organization, noticeNumbers) {}

        public OctetString        Organization  { [DebugAspect] get { return (OctetString)this[0]; } }
        public Sequence<Integer>  NoticeNumbers { [DebugAspect] get { return (Sequence<Integer>)this[1]; } }

        [DebugAspect]
        static NoticeReference()
        {
            // The first item is produced through the DisplayText choice factory, while the
            // constructor takes it and the getter returns it typed as OctetString.
            info = new Item[] {
                new Item(ChoiceCreator<DisplayText>.Factory(), TypeUse.Untagged),
                new Item(ObjectCreator<Sequence<Integer>>.Factory(), TypeUse.Untagged)
            };
        }

        // Validation
        private static readonly Item[] info;
    }
}
