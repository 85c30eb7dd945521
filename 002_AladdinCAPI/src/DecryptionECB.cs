using System.IO;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
	////////////////////////////////////////////////////////////////////////
	// Режим ECB
	////////////////////////////////////////////////////////////////////////
	public class DecryptionECB : BlockMode
	{
		/// <summary>
		/// Set by Init from BlockEngine.GetDecryption and used for every block, so Init must run
		/// first. Each output block depends on its input block alone, so output length always
		/// equals dataLen, and a partial block is rejected.
		/// </summary>
		protected IBlockTransform decryption;
		// Constructor
		[PublicAspect]
		public DecryptionECB(IBlockEngine engine, IKey key) : base(engine, key) { }
		// Create block transformation key
		[PublicAspect]
		protected override IKey BlockTransform(IKey key, byte[] data,
			int dataOff, byte[] buf, int bufOff)
		{
			// Decrypt data
			decryption.Transform(data, dataOff, buf, bufOff);
			// Retun key
			return key;
		}
		// Init
		[PublicAspect]
		protected override void Init(IKey key)
		{
			// Save decryption key
			decryption = BlockEngine.GetDecryption(key);
		}
		// Small blocks finalization
		[PublicAspect]
		public override int Finish(byte[] data, int dataOff,
			int dataLen, byte[] buf, int bufOff)
		{
			// Check data length
			if ((dataLen % BlockSize) != 0) throw new InvalidDataException();
			// Decrypt all message blocks
			Transform(data, dataOff, dataLen, buf, bufOff);
			// Return result length
			return dataLen;
		}
	}
}
