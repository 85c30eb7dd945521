/*
 * Holds a sequence of 1 to 4 PrintableString names. Each element is checked with bounds 1 and 32,
 * after the count check passes.
 */
namespace Aladdin.ASN1.ISO.PKIX.X400
{
    using System;
    using System.IO;
    using Aladdin.ASN1;

    ///////////////////////////////////////////////////////////////////////////

    public class OrganizationalUnitNames : Sequence<PrintableString>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OrganizationalUnitNames(IEncodable encodable) : base(encodable)
        {
            // The count is verified first, so an empty or oversized sequence fails before any
            // element is inspected.
            if (Length <= 0 || Length > 4) throw new InvalidDataException();

            // Verify restrictions

            foreach (PrintableString value in this)
                PrintableString.Validate(value, false, 1, 32);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OrganizationalUnitNames(params PrintableString[] values) : base(values)
        {
            // The same rules apply when the names are supplied by the caller, but these use
            // ArgumentException and the true validation flag.
            if (Length <= 0 || Length > 4) throw new ArgumentException();

            // Verify restrictions

            foreach (PrintableString value in this)
                PrintableString.Validate(value, true, 1, 32);
        }
    }
}
