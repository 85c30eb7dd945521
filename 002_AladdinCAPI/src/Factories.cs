/*
 * Combines several factories into one. The constructor copies the given sequence, merges every
 * provider into one dictionary keyed by provider name, and gathers the union of all factory keys
 * in first-seen order. Each lookup method asks the factories in the given order and returns the
 * first non-null result. An exception from a factory is caught and the next factory is tried, so
 * null means no factory produced anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Aladdin.ASN1.ISO;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // Factories

    public class Factories : IFactory, IAlgorithms, IEnumerable<IFactory>
    {
        ////////////////////////////////////////////////////////////////////////
        // конструкторы

        public Factories(IEnumerable<IFactory> factories)
        {
            // The array built from this list fixes the order in which the lookup methods ask the
            // factories.
            List<IFactory> temp = new List<IFactory>(factories);

            List<string> keys = new List<string>();

            this.providers = new Dictionary<string, IProvider>();

            foreach (IFactory factory in factories)
            {
                foreach (IProvider provider in factory.Providers.Values)
                {
                    // Dictionary.Add throws on a duplicate name, so construction fails if two
                    // factories expose providers with the same name.
                    this.providers.Add(provider.Name, provider);
                }

                foreach (String key in factory.Keys)
                {
                    // Keys are merged without duplicates, in first-seen order: factories with keys
                    // {A, B} and {B, C} give {A, B, C}.
                    if (keys.Contains(key) == false)
                    {
                        keys.Add(key);
                    }
                }
            }

            this.factories = temp.ToArray();
            this.keys      = keys.ToArray();
        }

        /// <summary>
        /// The cast selects the sequence constructor, so this constructor does not call itself.
        /// </summary>
        public Factories(params IFactory[] factories) : this((IEnumerable<IFactory>)factories)
        {
        }

        ////////////////////////////////////////////////////////////////////////
        // IFactory members

        public IEnumerator<IFactory> GetEnumerator()
        {
            // The generic enumerator runs over a fresh list copy of the array.
            return new List<IFactory>(factories).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() 
        { 
            return factories.GetEnumerator(); 
        }

        public IFactory this[int i]
        {
            get { return factories[i]; }
        }

        public int Length
        {
            get { return factories.Length; }
        }

        public String[] Keys { 
            get { return keys; } 
        }

        public IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand)
        {
            // Enumerating this goes through GetEnumerator, so factories are tried in constructor
            // order.
            foreach (IFactory factory in this)
            {
                try
                {
                    IKeyPairGenerator generator = 
                        factory.CreateGenerator(keyFactory, rand);

                    if (generator != null) return generator;
                }
                catch { /* try next factory */ }
            }
            return null;
        }

        public IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters)
        {
            foreach (IFactory factory in this) 
            {
                try
                {
                    IKeyFactory keyFactory = factory.GetKeyFactory(parameters);

                    if (keyFactory != null) return keyFactory;
                }
                catch { /* try next factory */ }
            }
            return null;
        }

        public IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters, Type type, params Object[] context)
        {
            foreach (IFactory factory in factories)
            {
                try
                {
                    // The context arguments are not forwarded. A factory that does not implement
                    // IAlgorithms throws InvalidCastException here, which the catch below turns
                    // into a skip.
                    IAlgorithm algorithm = 
                        ((IAlgorithms)factory).CreateAlgorithm(
                            parameters, type); // без дополнительного контекста

                    if (algorithm != null) return algorithm;
                }
                catch { /* try next factory */ }
            }
            return null;
        }

        public Dictionary<String, IProvider> Providers 
        {
            get { return providers; }
        }
        
        ////////////////////////////////////////////////////////////////////////
        // переменные класса

        private IFactory[] factories; private String[] keys;

        /// <summary>
        /// Holds the providers of all factories, filled once in the constructor.
        /// </summary>
        private Dictionary<String, IProvider> providers;        
    }
}
