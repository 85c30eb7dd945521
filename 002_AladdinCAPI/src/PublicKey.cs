/*
 * Base public key that only carries the key factory passed at construction. Its virtual Dispose
 * does nothing, so derived keys can add their own cleanup.
 */
using System;

namespace Aladdin.CAPI
{
	public class PublicKey : IPublicKey
	{
		#region constructor
		public PublicKey(IKeyFactory keyFactory)
		{
			this.keyFactory = keyFactory;
		}
		#endregion
		#region keyFactory

        public IKeyFactory KeyFactory
		{
			get
			{
				return keyFactory;
			}
		}
		#endregion
		#region interface IDisposable
		public virtual void Dispose()
		{
		}
		#endregion
		#region data
		private readonly IKeyFactory keyFactory;
		#endregion
	}
}
