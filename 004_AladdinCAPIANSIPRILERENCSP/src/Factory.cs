/*
 * Registers one CSP-backed RSA provider and resolves RSA key factories, generators and algorithms.
 * Key generation is passed to the shared ANSI factory, which also serves any algorithm the base
 * lookup cannot find.
 */
using System;
using System.Collections.Generic;

using Aladdin.ASN1.ISO;
using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI.PRILEREN.CSP
{
	public class Factory : Aladdin.CAPI.Factory, IFactoryRSA
	{
		// поставщики
		private Dictionary<string, IProvider> providers;

		// конструктор
		public Factory()			
		{
			// One provider is created and keyed by its Name. It receives this factory, so the
			// provider and the factory refer to each other.
			providers = new Dictionary<string, IProvider>();

			// создать поставщика
			IProvider provider = new Provider(this);

			// добавить поставщика
			providers.Add(provider.Name, provider);
		}

		// получить поставщиков
		public override Dictionary<string, IProvider> Providers { get { return providers; } }

        // фабрика ключей
		public override IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
		{
			// Only the rsaEncryption OID produces a key factory, and any other OID yields null.
			string algOid = parameters.Algorithm.Value;
			
			// алгоритм
			if (algOid == "1.2.840.113549.1.1.1") return new RSA.KeyFactory();

			// не найдена
			return null;
		}


		// генератор ключей
		public override IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
		{
			// перенаправление в ANSI
			return ANSI.Factory.Instance.CreateGenerator(keyFactory, rand);
		}

		public virtual IKeyPairGenerator CreateGeneratorRSA(int bits, IRand rand)
		{
			// перенаправление в ANSI
			return ANSI.Factory.Instance.CreateGeneratorRSA(bits, rand);
		}


		// алгоритм доступа
		public override IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params object[] context)
		{
			// создать алгоритм
			IAlgorithm algorithm = base.CreateAlgorithm(parameters, type, new object[] { });

			// вернуть найденный интерфейс
			return algorithm != null ? algorithm : ANSI.Factory.Instance.CreateAlgorithm(parameters, type);
		}
	}
}
