/*
 * Base private key that keeps the key factory and provider given at construction and exposes both
 * read-only. Dispose releases nothing here.
 */
using System;

using Aladdin.ASN1;

namespace Aladdin.CAPI
{
	public class PrivateKey : IPrivateKey
	{
		#region constructor
		/// <summary>
		/// With only a factory, wraps it in a new SoftwareProvider whose other two arguments are
		/// null.
		/// </summary>
		public PrivateKey(IFactory factory, IKeyFactory keyFactory)
		{
		  this.keyFactory = keyFactory; this.provider = new SoftwareProvider(factory, null, null);
		}
		public PrivateKey(IProvider provider, IKeyFactory keyFactory)
		{
			this.keyFactory = keyFactory; this.provider = provider;
		}
		/// <summary>
		/// Copies both references from another key, so the new key shares its factory and provider.
		/// </summary>
		protected PrivateKey(PrivateKey privateKey)
		{
			keyFactory = privateKey.KeyFactory; provider = privateKey.Provider;
		}
		#endregion
		#region interface
        public IKeyFactory KeyFactory
		{
			get
			{
				return keyFactory;
			}
		}
		public IProvider Provider
		{
			get
			{
				return provider;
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
		private readonly IProvider   provider;
		#endregion
	}
}
