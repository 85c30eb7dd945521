/*
 * Sets up the key factory's parameters in one of two ways: by decoding an encoded parameter
 * structure, or by looking up a named curve's parameter set and recording the curve and hash
 * identifiers. Either way the factory reports one fixed algorithm identifier.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.CAPI.GOST.GOSTR3410;
using System;
namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
    // Класс алгоритма (КриптоПро)
    public class KeyFactory_12_256 : KeyFactory
    {
        /// <summary>
        /// Only the decoded parameters are stored; this constructor does not assign the group
        /// fields that the other constructor fills in.
        /// </summary>
        public KeyFactory_12_256(IEncodable encodable) 
            // Сохранить переданные параметры
            { parameters = new PublicKeyParameters(encodable); }

        public KeyFactory_12_256(String curveOID, String hashOID) 
        {
            // Выделить элементы группы
            GOSTR3410ParamSet paramSet = GOSTR3410ParamSet.Parameters(curveOID);
            // Copies each value of the looked-up set into inherited fields before the parameters
            // are built; the third parameter slot is then left null.
            p = paramSet.P.Value; q = paramSet.Q.Value;
            a = paramSet.A.Value; px = paramSet.X.Value;
            b = paramSet.B.Value; py = paramSet.Y.Value;
            // Сохранить переданные параметры
            parameters = new PublicKeyParameters(new ObjectIdentifier(curveOID), new ObjectIdentifier(hashOID), null);
        }

        // Идентификатор алгоритма
        public override String Oid { get { return "1.2.643.7.1.1.1.1"; } }
    }
}
