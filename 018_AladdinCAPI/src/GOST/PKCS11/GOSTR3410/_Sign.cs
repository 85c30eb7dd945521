/*
 * Binds GOST R 34.10 signing and verification on a PKCS#11 token to fixed mechanisms, and plugs
 * token-side key diversification into the GOST R 34.10 key transport classes. Hash signing and
 * verification use CKM_GOSTR3410 for both the 2001 and 2012-256 variants. Data signing and
 * verification choose the combined mechanism for the matching hash. KeyTransmit and KeyRecieve
 * override GetKeyWrap so that each wrap is a GOST28147.KeyDiversifyWrap over the given rng, sim
 * and pdk tokens.
 */
using System;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;
using G = Aladdin.CAPI.GOST.NortaVio;

namespace Aladdin.CAPI.GOST.PKCS11.GOSTR3410
{
    ///////////////////////////////////////////////////////////////////////////
    // Подпись ГОСТ Р 34.10-2001 / 2012 (256) на смарт-карте

    public class SignHash : CAPI.PKCS11.SignHash
    {
        public SignHash(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410, null) {}
    }
    public class SignHash_2012_256 : CAPI.PKCS11.SignHash
    {
        /// <summary>
        /// Uses the same mechanism as SignHash, since only a ready hash is signed; the two classes
        /// differ only in type.
        /// </summary>
        public SignHash_2012_256(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410, null) {}
    }
    public class VerifyHash : CAPI.PKCS11.VerifyHash
    {
        public VerifyHash(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410, null) {}
    }
    public class VerifyHash_2012_256 : CAPI.PKCS11.VerifyHash
    {
        public VerifyHash_2012_256(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410, null) {}
    }
    public class SignData : CAPI.PKCS11.SignData
    {
        public SignData(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410_WITH_GOSTR3411, null) {}
    }
    public class SignData_2012_256 : CAPI.PKCS11.SignData
    {
        /// <summary>
        /// Unlike SignData, the mechanism here pairs the signature with the 2012 256-bit hash.
        /// </summary>
        public SignData_2012_256(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410_WITH_GOSTR3411_12_256, null) {}
    }
    public class VerifyData : CAPI.PKCS11.VerifyData
    {
        public VerifyData(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410_WITH_GOSTR3411, null) {}
    }
    public class VerifyData_2012_256 : CAPI.PKCS11.VerifyData
    {
        public VerifyData_2012_256(CAPI.PKCS11.Token token) : base(token, Const.CKM_GOSTR3410_WITH_GOSTR3411_12_256, null) {}
    }

    ///////////////////////////////////////////////////////////////////////////
    // Транспорт ключа ГОСТ Р 34.10-2001: ключ шифруется с диверсификацией на смарт-картах

    public class KeyTransmit : G.GOSTR3410.KeyTransmit
    {
        /// <summary>
        /// The base gets the factory and substitution-table OID, while the tokens and callback are
        /// kept in this object's fields.
        /// </summary>
        public KeyTransmit(IFactory factory, CAPI.PKCS11.Token kegToken, CAPI.PKCS11.Token rngToken,
            CAPI.PKCS11.Token simToken, CAPI.PKCS11.Token pdkToken, String sboxOID, PasswordCallback callback)
            : base(factory, sboxOID)
        {
            this.kegToken = kegToken; this.rngToken = rngToken; this.simToken = simToken;
            this.pdkToken = pdkToken; this.callback = callback;
        }
        protected override IKeyWrap GetKeyWrap(string sboxOID, byte[] ukm)
        {
            // A new wrap is built on each call from the rng, sim and pdk tokens and the sboxOID
            // and ukm passed in.
            return new GOST28147.KeyDiversifyWrap(rngToken, simToken, pdkToken, sboxOID, ukm);
        }
        private CAPI.PKCS11.Token kegToken, rngToken, simToken, pdkToken; private PasswordCallback callback;
    }

    public class KeyRecieve : G.GOSTR3410.KeyRecieve
    {
        /// <summary>
        /// The base constructor is called without arguments, unlike in KeyTransmit.
        /// </summary>
        public KeyRecieve(CAPI.PKCS11.Token rngToken, CAPI.PKCS11.Token simToken, CAPI.PKCS11.Token pdkToken)
        {
            this.rngToken = rngToken; this.simToken = simToken; this.pdkToken = pdkToken;
        }
        protected override IKeyWrap GetKeyWrap(string sboxOID, byte[] ukm)
        {
            // Same construction as KeyTransmit.GetKeyWrap, so both directions build the wrap from
            // the same three tokens.
            return new GOST28147.KeyDiversifyWrap(rngToken, simToken, pdkToken, sboxOID, ukm);
        }
        private CAPI.PKCS11.Token rngToken, simToken, pdkToken;
    }
}
