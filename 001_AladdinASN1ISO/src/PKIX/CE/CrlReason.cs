/*
 * Lists CRL revocation reasons with the numeric values they carry in the ASN.1 ENUMERATED
 * encoding.
 */
namespace Aladdin.ASN1.ISO.PKIX.CE
{
    ///////////////////////////////////////////////////////////////////////////
    // CRLReason ::= ENUMERATED {
    //      unspecified             (0),
    //      keyCompromise           (1),
    //      cACompromise            (2),
    //      affiliationChanged      (3),
    //      superseded              (4),
    //      cessationOfOperation    (5),
    //      certificateHold         (6),
    //           -- value 7 is not used
    //      removeFromCRL           (8),
    //      privilegeWithdrawn      (9),
    //      aACompromise           (10) }                      // RFC 5280 (5.3.1)

    public enum CrlReason
    {
        /// <summary>
        /// Values are set explicitly so they stay equal to the encoded numbers.
        /// </summary>
        Unspecified          = 0,
        KeyCompromise        = 1,
        CaCompromise         = 2,
        AffiliationChanged   = 3,
        Superseded           = 4,
        CessationOfOperation = 5,
        CertificateHold      = 6,
        /// <summary>
        /// Value 7 is skipped because the schema leaves it unused; casting the integer 7 to this
        /// enum gives a value with no named member.
        /// </summary>
        RemoveFromCrl        = 8,
        PrivilegeWithdrawn   = 9,
        AACompromide         = 10
    }
}
