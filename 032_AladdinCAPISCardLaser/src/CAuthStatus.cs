/*
 * Holds the key object type, remaining attempts and a biometric value for both the user and the
 * admin. The constructor starts each type at UnknownKO and each number at 0xFF.
 */
using Aladdin.CAPI.SCard.ApduServices;


namespace Aladdin.CAPI.SCard.Laser
{
    class CAuthStatus
    {
        public TLaserKOType UserKeyType;
        public int UserAttemptsRemaining;
        public int UserBiometricStuff;
        public TLaserKOType AdminKeyType;
        public int AdminAttemptsRemaining;
        public int AdminBiometricStuff;

        public CAuthStatus()
        {
            UserKeyType = TLaserKOType.UnknownKO;
            UserAttemptsRemaining = 0xFF;
            UserBiometricStuff = 0xFF;
            AdminKeyType = TLaserKOType.UnknownKO;
            AdminAttemptsRemaining = 0xFF;
            AdminBiometricStuff = 0xFF;
        }
    }
}
