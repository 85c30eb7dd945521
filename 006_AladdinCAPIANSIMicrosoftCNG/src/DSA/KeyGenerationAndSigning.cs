/*
 * Adapts DSA key generation, hash signing and verification to Windows CNG: the B classes work
 * through a BProviderHandle, and the N classes work through an NProvider and key containers. The
 * generators give the key factory's domain parameters to the provider as a DSA parameters blob.
 * They then either export the new key or leave it in its container. The signers take the base
 * class's provider signature and pass it through ToDssSigValue, and the verifiers pass the
 * incoming signature through ToRS before the base check runs. The data-level classes only pick
 * which hash signer or verifier to create, and BSignData and BVerifyData destroy their provider
 * handle on Dispose.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using Aladdin.CAPI.ANSI.DSA;
using Aladdin.CAPI.CNG;

namespace Aladdin.CAPI.ANSI.Microsoft.CNG.DSA
{
	/// <summary>
	/// Generates a DSA key pair through the provider handle and returns it as library key objects,
	/// so no provider key outlives the call.
	/// </summary>
	public class BKeyPairGenerator : Aladdin.CAPI.CNG.BKeyPairGenerator
	{
		public BKeyPairGenerator(BProviderHandle hProvider, IRand rand, IFactory factory, IKeyFactory keyFactory)
			: base(hProvider, rand, factory, keyFactory)
		{
		}

		/// <summary>
		/// The key factory's parameters must implement the DSA IParameters, or the cast throws
		/// before any handle is opened. The key size requested is the bit length of P, for example
		/// 2048 for a 2048-bit modulus.
		/// </summary>
		public override void Generate(KeyUsage keyUsage, out Aladdin.CAPI.IPublicKey publicKey, out Aladdin.CAPI.IPrivateKey privateKey)
		{
			Aladdin.CAPI.ANSI.DSA.IParameters parameters = (Aladdin.CAPI.ANSI.DSA.IParameters)KeyFactory.Parameters;
			// The key pair is generated with the key factory's domain parameters and exported whole.
			BKeyHandle hKeyPair = hProvider.GenerateKeyPair((uint)parameters.P.BitLength, 0u);
			byte[] blob;
			// The finally block destroys the handle even if SetParam, FinalizeKeyPair or Export
			// throws, so only the exported bytes outlive it.
			try
			{
				Aladdin.CAPI.CNG.Handle.SetParam(hKeyPair, NS.BCRYPT_DSA_PARAMETERS, Blob.EncodeDSAParameters(parameters), 0u);
				hKeyPair.FinalizeKeyPair(0u);
				blob = hKeyPair.Export(NS.BCRYPT_DSA_PRIVATE_BLOB, 0u);
			}
			finally
			{
				hKeyPair.Destroy();
			}
			// Element 3 of the decoded array becomes the public value and element 4 the private
			// value. The domain parameters come from KeyFactory, not from the blob.
			Aladdin.Math.BigInteger[] v = Blob.DecodeDSA(blob);
			publicKey = new Aladdin.CAPI.ANSI.DSA.PublicKey(KeyFactory, v[3]);
			privateKey = new Aladdin.CAPI.ANSI.DSA.PrivateKey(Factory, KeyFactory, v[4]);
		}
	}

	/// <summary>
	/// Creates the key inside a container instead of exporting it, and returns the provider's key
	/// handle.
	/// </summary>
	public class NKeyPairGenerator : Aladdin.CAPI.CNG.NKeyPairGenerator
	{
		public NKeyPairGenerator(NProvider provider, IKeyFactory keyFactory)
			: base(provider, keyFactory)
		{
		}

		/// <summary>
		/// The parameters are encoded once, outside the callback, and the callback given to
		/// CreateKey sets them on the key handle it receives.
		/// </summary>
		protected override NKeyHandle Generate(Aladdin.CAPI.CNG.Container container, uint keyType, int exportable)
		{
			// The domain parameters are set on the key before it is finalized.
			byte[] blob = Blob.EncodeDSAParameters((Aladdin.CAPI.ANSI.DSA.IParameters)keyFactory.Parameters);
			return CreateKey(container, NS.BCRYPT_DSA_ALGORITHM, keyType, exportable, delegate(IHandle hKey)
			{
				Aladdin.CAPI.CNG.Handle.SetParam(hKey, NS.BCRYPT_DSA_PARAMETERS, blob, 0u);
			});
		}
	}

	public class BSignHash : Aladdin.CAPI.CNG.BSignHash
	{
		public BSignHash(BProviderHandle hProvider)
			: base(hProvider)
		{
		}

		protected override BKeyHandle ImportPrivateKey(Aladdin.CAPI.IPrivateKey privateKey)
		{
			// The public value is recomputed from the private one, since the private blob carries both.
			Aladdin.CAPI.ANSI.DSA.IParameters parameters = (Aladdin.CAPI.ANSI.DSA.IParameters)privateKey.KeyFactory.Parameters;
			Aladdin.Math.BigInteger x = ((Aladdin.CAPI.ANSI.DSA.IPrivateKey)privateKey).X;
			// As an example, with p = 23, g = 5 and x = 6, the public value is 5^6 mod 23 = 15625
			// mod 23 = 8.
			return hProvider.ImportKeyPair(NS.BCRYPT_DSA_PRIVATE_BLOB, Blob.EncodeDSA(parameters, parameters.G.ModPow(x, parameters.P), x), 0u);
		}

		protected override byte[] Sign(IKeyFactory keyFactory, BKeyHandle hPrivateKey, AlgorithmIdentifier hashAgorithm, byte[] hash)
		{
			byte[] t = base.Sign(keyFactory, hPrivateKey, hashAgorithm, hash);
			// The cast fails with InvalidCastException unless the key factory's parameters
			// implement the DSA IParameters. The provider's signature goes through ToDssSigValue with those
			// parameters before it is returned.
			return global::DsaSignatureFormat.ToDssSigValue((Aladdin.CAPI.ANSI.DSA.IParameters)keyFactory.Parameters, t);
		}
	}

	public class BVerifyHash : Aladdin.CAPI.CNG.BVerifyHash
	{
		public BVerifyHash(BProviderHandle hProvider)
			: base(hProvider)
		{
		}

		protected override BKeyHandle ImportPublicKey(Aladdin.CAPI.IPublicKey publicKey)
		{
			Aladdin.CAPI.ANSI.DSA.IParameters parameters = (Aladdin.CAPI.ANSI.DSA.IParameters)publicKey.KeyFactory.Parameters;
			// Null is passed in place of the private value, so only Y and the domain parameters go
			// into the public blob.
			return hProvider.ImportKeyPair(NS.BCRYPT_DSA_PUBLIC_BLOB, Blob.EncodeDSA(parameters, ((Aladdin.CAPI.ANSI.DSA.IPublicKey)publicKey).Y, null), 0u);
		}

		protected override void Verify(IKeyFactory keyFactory, BKeyHandle hPublicKey, AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
		{
			// The signature is rewritten by ToRS before the base check runs, so the base class only
			// ever sees the converted value.
			signature = global::DsaSignatureFormat.ToRS((Aladdin.CAPI.ANSI.DSA.IParameters)keyFactory.Parameters, signature);
			base.Verify(keyFactory, hPublicKey, hashAgorithm, hash, signature);
		}
	}

	/// <summary>
	/// This class has no constructor of its own, so NSignData creates it without a provider; the
	/// container and key handle arrive as Sign arguments.
	/// </summary>
	public class NSignHash : Aladdin.CAPI.CNG.NSignHash
	{
		protected override byte[] Sign(IKeyFactory keyFactory, Aladdin.CAPI.CNG.Container container, NKeyHandle hPrivateKey, AlgorithmIdentifier hashAgorithm, byte[] hash)
		{
			byte[] t = base.Sign(keyFactory, container, hPrivateKey, hashAgorithm, hash);
			return global::DsaSignatureFormat.ToDssSigValue((Aladdin.CAPI.ANSI.DSA.IParameters)keyFactory.Parameters, t);
		}
	}

	public class NVerifyHash : Aladdin.CAPI.CNG.NVerifyHash
	{
		public NVerifyHash(NProvider provider)
			: base(provider)
		{
		}

		protected override void Verify(IKeyFactory keyFactory, NKeyHandle hPublicKey, AlgorithmIdentifier hashAgorithm, byte[] hash, byte[] signature)
		{
			// The order matches BVerifyHash. The key factory's parameters must implement the DSA
			// IParameters, or the cast throws before the base check runs.
			signature = global::DsaSignatureFormat.ToRS((Aladdin.CAPI.ANSI.DSA.IParameters)keyFactory.Parameters, signature);
			base.Verify(keyFactory, hPublicKey, hashAgorithm, hash, signature);
		}
	}

	public class BSignData : Aladdin.CAPI.ANSI.DSA.SignData, IDisposable
	{
		/// <summary>
		/// This object owns the handle: Dispose destroys it, and every BSignHash from
		/// CreateSignAlgorithm shares it, so none of them may be used after Dispose.
		/// </summary>
		private BProviderHandle hProvider;

		public BSignData(BProviderHandle hProvider, IFactory factory, AlgorithmIdentifier parameters)
			: base(factory, parameters)
		{
			this.hProvider = hProvider;
		}

		private void ReleaseProvider()
		{
			hProvider.Destroy();
		}

		protected override ISignHash CreateSignAlgorithm()
		{
			return new BSignHash(hProvider);
		}

		/// <summary>
		/// The handle is destroyed only when disposing is true; when it is false, nothing is
		/// released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseProvider();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// This class declares no finalizer, so SuppressFinalize matters only for a derived
			// class that adds one.
			GC.SuppressFinalize(this);
		}
	}

	public class BVerifyData : Aladdin.CAPI.ANSI.DSA.VerifyData, IDisposable
	{
		/// <summary>
		/// The same ownership rule as in BSignData applies: Dispose destroys this handle, which
		/// every BVerifyHash from CreateVerifyAlgorithm shares.
		/// </summary>
		private BProviderHandle hProvider;

		public BVerifyData(BProviderHandle hProvider, IFactory factory, AlgorithmIdentifier parameters)
			: base(factory, parameters)
		{
			this.hProvider = hProvider;
		}

		private void ReleaseProvider()
		{
			hProvider.Destroy();
		}

		protected override IVerifyHash CreateVerifyAlgorithm()
		{
			return new BVerifyHash(hProvider);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseProvider();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class NSignData : Aladdin.CAPI.ANSI.DSA.SignData
	{
		public NSignData(IFactory factory, AlgorithmIdentifier parameters)
			: base(factory, parameters)
		{
		}

		protected override ISignHash CreateSignAlgorithm()
		{
			return new NSignHash();
		}
	}

	public class NVerifyData : Aladdin.CAPI.ANSI.DSA.VerifyData
	{
		private NProvider provider;

		/// <summary>
		/// The base class's factory is read from provider, so a null provider throws before this
		/// constructor body runs.
		/// </summary>
		public NVerifyData(NProvider provider, AlgorithmIdentifier parameters)
			: base(provider.Factory, parameters)
		{
			this.provider = provider;
		}

		protected override IVerifyHash CreateVerifyAlgorithm()
		{
			return new NVerifyHash(provider);
		}
	}

	/// <summary>
	/// Holds a raw pointer and length for a parameters blob and applies them to a key as the
	/// "DSAParameters" property when Invoke runs.
	/// </summary>
	internal class ParamAction
	{
		/// <summary>
		/// The memory behind this pointer is neither copied nor freed here, so it must stay valid
		/// until Invoke has run.
		/// </summary>
		private nint ptrBlob;

		private uint cbBlob;

		public ParamAction(nint ptrBlob, uint cbBlob)
		{
			this.ptrBlob = ptrBlob;
			this.cbBlob = cbBlob;
		}

		public void Invoke(IHandle hKey)
		{
			nint t = ptrBlob;
			hKey.SetParam("DSAParameters", t, cbBlob, 0u);
		}
	}
}
