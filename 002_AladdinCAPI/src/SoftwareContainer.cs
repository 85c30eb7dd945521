/*
 * Password-protected container backed by a stream. Each certificate or key pair change rewrites
 * the whole stream from the Encoded bytes that a derived class supplies. Disposal hands the stream
 * back to the owning SoftwareStore.
 */
using System.IO;

using Aladdin.ASN1;
using Aladdin.Math;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
	public abstract class SoftwareContainer : PasswordContainer
	{
		#region constructor
		protected SoftwareContainer(
			ContainerInfo info, Stream stream, PasswordCallback callback) : base(info, callback)
		{
			this.stream = stream; password = null;
		}
		#endregion
		public override void Dispose()
		{
			// Info.Store must be a SoftwareStore; otherwise the cast throws before base.Dispose
			// runs.
			SoftwareStore softwareStore = (SoftwareStore)Info.Store; softwareStore.DisposeStream(stream); base.Dispose();
		}
		#region password
		protected internal override void SetPassword(string password)
		{
			// Keeps its own copy of the password, which the protected Password getter returns.
			base.SetPassword(password); this.password = password;
		}
		public override string Password
		{
			protected get
			{
				return password;
			}
			set
			{
				base.Password = value;
			}
		}
		#endregion
		#region certificate spi
		public override void SetCertificate(byte[] keyID, Certificate certificate)
		{
			// Writes from position zero, then truncates at the end of what was written, so a
			// shorter encoding leaves no stale tail from an earlier, longer one.
			stream.Position = 0; stream.Write(Encoded, 0, Encoded.Length); stream.SetLength(stream.Position);
		}
		#endregion
		#region key spi
		public override byte[] SetKeyPair(
			IRand rand, KeyUsage keyUsage, KeyFlags keyFlags, IPublicKey publicKey, IPrivateKey privateKey)
		{
			// Drops keyFlags and forwards to the overload that derived classes can override.
			return SetKeyPair(rand, keyUsage, publicKey, privateKey);
		}
		protected virtual byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, IPublicKey publicKey, IPrivateKey privateKey)
		{
			stream.Position = 0; stream.Write(Encoded, 0, Encoded.Length); stream.SetLength(stream.Position);

			// The base overload gives no key identifier back to the caller.
			return null;
		}
		public override void DeleteKeyPair(byte[] keyID)
		{
			stream.Position = 0; stream.Write(Encoded, 0, Encoded.Length); stream.SetLength(stream.Position);
		}
		#endregion
		#region construction
		public abstract byte[] Encoded { get; }
		#endregion
		#region internal data
		private Stream stream; private string password;
		#endregion
	}
}
