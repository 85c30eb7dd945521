using System.IO;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
	////////////////////////////////////////////////////////////////////////
	// Режим ECB
	////////////////////////////////////////////////////////////////////////
	public class EncryptionECB : BlockMode
	{
		/// <summary>
		/// Set by Init from BlockEngine.GetEncryption and used for every block, so Init must run
		/// before any transform. Finish takes only whole blocks: with 16-byte blocks, 32 bytes
		/// pass, 20 throw InvalidDataException, 0 returns 0.
		/// </summary>
		protected IBlockTransform encryption;
		// Constructor
		[PublicAspect]
		public EncryptionECB(IBlockEngine engine, IKey key) : base(engine, key) { }
		// Create block transformation key
		[PublicAspect]
		protected override IKey BlockTransform(IKey key, byte[] data,
			int dataOff, byte[] buf, int bufOff)
		{
			// Encrypt data
			encryption.Transform(data, dataOff, buf, bufOff);
			// Retun key
			return key;
		}
		// Init
		[PublicAspect]
		protected override void Init(IKey key)
		{
			// Save encryption key
			encryption = BlockEngine.GetEncryption(key);
		}
		// Small blocks finalization
		[PublicAspect]
		public override int Finish(byte[] data, int dataOff,
			int dataLen, byte[] buf, int bufOff)
		{
			// Check data length
			if ((dataLen % BlockSize) != 0) throw new InvalidDataException();
			// Encrypt all message blocks
			Transform(data, dataOff, dataLen, buf, bufOff);
			// Return result length
			return dataLen;
		}
	}
}
