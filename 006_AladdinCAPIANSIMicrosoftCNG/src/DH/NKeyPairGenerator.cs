/*
 * Creates a Diffie-Hellman key in a key storage container with the key factory's domain
 * parameters. The parameters are encoded, pinned and wrapped in a ParamAction callback, which
 * CreateKey applies to the new key.
 */
namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DH
{
    public class NKeyPairGenerator : CAPI.CNG.NKeyPairGenerator
    {
        // конструктор
        public NKeyPairGenerator(CAPI.CNG.NProvider provider, 
            CAPI.IKeyFactory keyFactory) : base(provider, keyFactory) {}

        // создать ключ с параметрами фабрики ключей
        protected override CAPI.CNG.NKeyHandle Generate(
            CAPI.CNG.Container container, uint keyType, int exportable)
        {
            byte[] blob = Blob.EncodeDHParameters((ANSI.DH.IParameters)keyFactory.Parameters); 

            // Pinning keeps the blob at a fixed address while CreateKey runs the callback. The pin
            // is released in finally, so the address is valid only during that call.
            System.Runtime.InteropServices.GCHandle pin = System.Runtime.InteropServices.GCHandle.Alloc(
                blob, System.Runtime.InteropServices.GCHandleType.Pinned); try 
            {
                return CreateKey(container, CAPI.CNG.NS.BCRYPT_DH_ALGORITHM, keyType, exportable, 
                    new ParamAction(pin.AddrOfPinnedObject(), (uint)blob.Length).Invoke); 
            }
            finally { pin.Free(); }
        }
    }
}
