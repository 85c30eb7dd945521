namespace Aladdin.CAPI.GOST.GOSTR3410
{
	///////////////////////////////////////////////////////////////////////////
	// Согласование ключей VKO_GOSTR3410_2012_256 (RFC 7836, п. 4.3.1):
	// общий ключ хэшируется ГОСТ Р 34.11-2012 (256 бит)
	///////////////////////////////////////////////////////////////////////////
	public class KeyDeriveX_12 : KeyDeriveX
	{
        // алгоритм хеширования ГОСТ Р 34.11-2012 (256 бит)
        protected override IHash CreateHash(IKeyxParameters parameters)
        {
            return new GOSTR3411.Hash_12(32);
        }
    }
}
