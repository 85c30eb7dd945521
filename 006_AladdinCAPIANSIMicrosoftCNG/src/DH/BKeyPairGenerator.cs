/*
 * Generates a Diffie-Hellman key pair through a CNG primitive provider, using the domain
 * parameters held by the key factory, and turns the result into library key objects. The native
 * key exists only inside Generate: its private blob is exported, the handle is destroyed in every
 * case, and the key values are then decoded from the blob.
 */
namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    public class BKeyPairGenerator : CAPI.CNG.BKeyPairGenerator
    {
        // конструктор
        public BKeyPairGenerator(CAPI.CNG.BProviderHandle hProvider, 
            CAPI.IFactory factory, CAPI.IKeyFactory keyFactory) :
            base(hProvider, null, factory, keyFactory) {}

        // сгенерировать ключевую пару с параметрами фабрики ключей
        public override void Generate(CAPI.KeyUsage keyUsage, 
            out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey)
        {
            ANSI.DH.IParameters parameters = (ANSI.DH.IParameters)KeyFactory.Parameters; byte[] blob; 

            // The key size is the bit length of the prime P, so a 2048-bit P asks CNG for a
            // 2048-bit key.
            CAPI.CNG.BKeyHandle hKeyPair = hProvider.GenerateKeyPair((uint)parameters.P.BitLength, 0); try 
            {
                // The factory's parameters are set before FinalizeKeyPair, which completes the
                // key, and the export happens only after finalization.
                CAPI.CNG.Handle.SetParam(hKeyPair, CAPI.CNG.NS.BCRYPT_DH_PARAMETERS, Blob.EncodeDHParameters(parameters), 0); 
                hKeyPair.FinalizeKeyPair(0); blob = hKeyPair.Export(CAPI.CNG.NS.BCRYPT_DH_PRIVATE_BLOB, 0); 
            }
            finally { hKeyPair.Destroy(); }

            // Decoded values are read by position: element 2 becomes the public key and element 3
            // the private key, and both are bound to the same key factory.
            Math.BigInteger[] v = Blob.DecodeDH(blob); 
            publicKey  = new ANSI.DH.PublicKey (KeyFactory, v[2]); 
            privateKey = new ANSI.DH.PrivateKey(Factory, KeyFactory, v[3]); 
        }
    }
}
