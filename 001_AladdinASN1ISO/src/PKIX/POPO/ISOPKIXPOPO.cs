/*
 * Declares two ASN.1 types: AuthInfo, a choice between a GeneralName implicitly tagged as context
 * 0 and a PKMACValue, and CertReqMessages, a sequence of CertReqMsg values that is built either
 * from an encodable or from given messages.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    ///////////////////////////////////////////////////////////////////////////
    // AuthInfo

    public class AuthInfo : Choice
    {
        /// <summary>
        /// One static table shared by every AuthInfo instance lists the allowed alternatives.
        /// </summary>
        private static readonly Choice.Item[] info = new Choice.Item[] {
            new Choice.Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Implicit, Tag.Context(0)),
            new Choice.Item(ObjectCreator<PKMACValue>.Factory(), TypeUse.Implicit)
        };

        // создание значения
        public AuthInfo()
            : base(info)
        {
        }
    };

    ///////////////////////////////////////////////////////////////////////////
    // CertReqMessages

    public class CertReqMessages : Sequence<CertReqMsg>
    {
        /// <summary>
        /// Builds the sequence from an existing encodable.
        /// </summary>
        public CertReqMessages(IEncodable encodable)
            : base(encodable)
        {
        }

        /// <summary>
        /// Builds the sequence from the given messages.
        /// </summary>
        public CertReqMessages(params CertReqMsg[] values)
            : base(values)
        {
        }
    };
}
