/*
 * Builds GOST 28147 cipher transforms from the base cipher's mode and padding, plus a key-meshing
 * setting. When meshing is off, both directions defer to the base class. Otherwise each method
 * picks a mode object by Mode, built on the shared BlockEngine, key and IV, and returns it bare or
 * wrapped in PKCS7 padding. Any other combination raises ArgumentException.
 */
using System;

namespace Aladdin.CAPI.GOST.NortaVio.GOST28147 {
    public class BlockCipher : Aladdin.CAPI.GOST.GOST28147.BlockCipher {

        /// <summary>
        /// The S-box is looked up from its OID before the base constructor runs. The meshing choice
        /// is kept only here and is read by both transform factories.
        /// </summary>
        public BlockCipher(string sboxOID, KeyMeshing meshing, CipherMode mode, PaddingMode padding, byte[] iv) : base(Tools.GetCipherSBox(sboxOID), mode, padding, iv) {
            this.meshing = meshing;
        }

        public override ITransform GetEncryption(IKey key) {
            // KeyMeshing.None leaves the choice of transform entirely to the base cipher.
            if (meshing == KeyMeshing.None) return base.GetEncryption(key);

            BlockMode crypt_mode = null;
            switch (Mode) {
                case CipherMode.ECB: {
                    crypt_mode = new EncryptionECB(BlockEngine, key);
                    // Without padding, the mode object is the transform itself. With padding, the
                    // break falls through to the wrapping switch below.
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
                case CipherMode.CBC: {
                    crypt_mode = new EncryptionCBC(BlockEngine, key, IV);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
                case CipherMode.CFB: {
                    crypt_mode = new EncryptionCFB(BlockEngine, key, IV);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
                case CipherMode.CTR: {
                    crypt_mode = new CTR(BlockEngine, key, IV);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
            }
            // crypt_mode stays null when Mode matches none of the four cases, so such modes skip
            // padding and reach the exception.
            if (crypt_mode != null) switch (Padding) {
                case PaddingMode.PKCS7: {
                    return new EncryptionPKCS7(crypt_mode);
                }
            }
            // Reached for an unhandled mode, or for any padding other than None and PKCS7.
            throw new ArgumentException();
        }
        public override ITransform GetDecryption(IKey key) {
            if (meshing == KeyMeshing.None) return base.GetDecryption(key);

            BlockMode crypt_mode = null;
            switch (Mode) {
                case CipherMode.ECB: {
                    crypt_mode = new DecryptionECB(BlockEngine, key);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
                case CipherMode.CBC: {
                    crypt_mode = new DecryptionCBC(BlockEngine, key, IV);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
                case CipherMode.CFB: {
                    crypt_mode = new DecryptionCFB(BlockEngine, key, IV);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
                case CipherMode.CTR: {
                    // Counter mode builds its keystream the same way in both directions, so
                    // decryption reuses the CTR class.
                    crypt_mode = new CTR(BlockEngine, key, IV);
                    if (Padding == PaddingMode.None) return crypt_mode;
                    break;
                }
            }
            if (crypt_mode != null) switch (Padding) {
                case PaddingMode.PKCS7: {
                    return new DecryptionPKCS7(crypt_mode);
                }
            }
            throw new ArgumentException();
        }
        /// <summary>
        /// Set once in the constructor; it decides whether the overrides build their own mode
        /// objects.
        /// </summary>
        private readonly KeyMeshing meshing;
    }
}
