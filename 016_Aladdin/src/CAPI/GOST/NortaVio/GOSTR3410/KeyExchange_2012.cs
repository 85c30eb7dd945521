using System;

namespace Aladdin.CAPI.GOST.NortaVio.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Обмен ключами ГОСТ Р 34.10-2012 (256 и 512 бит): общий ключ по
    // VKO_GOSTR3410_2012_256 (RFC 7836), остальное как для ГОСТ Р 34.10-2001
    ///////////////////////////////////////////////////////////////////////////
    public class KeyAgreement_2012 : KeyAgreement
    {
        // Конструктор
        public KeyAgreement_2012(string wrapOID, string sboxOID) : base(wrapOID, sboxOID) {}

        // Построить выработку общего ключа
        protected override IKeyDeriveX GetKeyDerive(String wrapOID)
        {
            return new Aladdin.CAPI.GOST.GOSTR3410.KeyDeriveX_12();
        }
    }
    public class KeyTransmit_2012 : KeyTransmit
    {
        // Конструктор
        public KeyTransmit_2012(IFactory factory, string sboxOID) : base(factory, sboxOID) {}

        // Алгоритм согласования общего ключа
        protected override IKeyDeriveX GetKeyDerive()
        {
            return new Aladdin.CAPI.GOST.GOSTR3410.KeyDeriveX_12();
        }
    }
    public class KeyRecieve_2012 : KeyRecieve
    {
        // Алгоритм согласования общего ключа
        protected override IKeyDeriveX GetKeyDerive()
        {
            return new Aladdin.CAPI.GOST.GOSTR3410.KeyDeriveX_12();
        }
    }
}
