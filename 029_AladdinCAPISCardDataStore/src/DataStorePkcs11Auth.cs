/*
 * PKCS#11 authentication service for the DataStore applet. The base class is set up for the
 * DataStore model; this class adds only its display name.
 */
using System;

using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.SCard.PCSC;

namespace Aladdin.CAPI.SCard.DataStore
{
    public class DataStorePkcs11Auth : JcPkcs11Auth
    {
        public DataStorePkcs11Auth(ReaderSession session)
            : base(session, JcAppletEnum.modelDataStore)
        {
        }

        public DataStorePkcs11Auth()
            : base(JcAppletEnum.modelDataStore)
        {
        }

        public override String DisplayName(System.Globalization.CultureInfo culture)
        {
            return "DataStore auth service";
        }
    }
}
