/*
 * Counter-mode and CFB-decryption variants that change their key as data passes through. After
 * each base block transform, they add the block size to a byte count. At every 1024-byte boundary
 * they derive a new key with Primitives.KeyMeshing and the IV, then rebuild the encryption
 * transform from it.
 */
namespace Aladdin.CAPI.GOST.NortaVio.GOST28147
{
    class CTR : Aladdin.CAPI.GOST.GOST28147.CTR {
        public CTR(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key, iv) 
        {
        }
        protected override void Init(IKey key) {
            base.Init (key);
            // Resetting the count on each Init measures meshing points from the newly installed
            // key.
            _length  = 0;
        }
        protected override IKey BlockTransform (IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
        {
            base.BlockTransform (key, data, dataOff, buf, bufOff);

            // обновить ключ
            _length += BlockSize;

            // Meshing is due when the running total is a multiple of 1024; with 8-byte blocks,
            // that is every 128 blocks.
            if (_length % 1024 == 0) {
                key = Primitives.KeyMeshing(BlockEngine, key, iv);
                encryption = BlockEngine.GetEncryption(key);
            }
            // Returns the meshed key after a boundary, otherwise the key that came in.
            return key;
        }
        private int _length ;
    }
    class DecryptionCFB : Aladdin.CAPI.DecryptionCFB {
        public DecryptionCFB(IBlockEngine engine, IKey key, byte[] iv) : base(engine, key, iv) 
        {
        }
        protected override void Init(IKey key) {
            base.Init (key);
            _length  = 0;
        }
        protected override IKey BlockTransform (IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
        {
            base.BlockTransform (key, data, dataOff, buf, bufOff);

            // обновить ключ
            _length += BlockSize;

            // Same 1024-byte meshing rule as CTR above, applied to CFB decryption.
            if (_length % 1024 == 0) {
                key = Primitives.KeyMeshing(BlockEngine, key, iv);
                encryption = BlockEngine.GetEncryption(key);
            }
            return key;
        }
        private int _length ;
    }
}
