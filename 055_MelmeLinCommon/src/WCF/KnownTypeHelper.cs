/*
 * Gathers the types that WCF serialization should treat as known from IKnownTypeResolver
 * instances, taken either from an explicit array or from an extension manager. One of the
 * Initialize overloads must run before GetKnownTypes. The state is static and shared process-wide,
 * so the last Initialize call decides which source is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common;
using log4net;

namespace MelmeLin.Common.WCF
{
    public static class KnownTypeHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(KnownTypeHelper));

        private static IExtensionManager m_ExtensionManager = null;
        private static IKnownTypeResolver[] m_Resolvers = null;
        /// <summary>
        /// True when the explicit resolver array is the source; otherwise the extension manager is
        /// queried on every call.
        /// </summary>
        private static bool m_ExplicitInitialized = false;

        public static void Initialize(IExtensionManager extensionManager)
        {
            SYRERIX.Common.Helpers.CheckNull(extensionManager, "ExtensionManager");
            logger.Debug("KnownTypeHelper->Initialize");
            m_ExtensionManager = extensionManager;
            // Switching back to the extension manager leaves any earlier resolver array in place
            // but unused.
            m_ExplicitInitialized = false;
        }

        public static void Initialize(IKnownTypeResolver[] resolvers)
        {
            SYRERIX.Common.Helpers.CheckNull(resolvers, "Resolvers");
            m_Resolvers = resolvers;
            m_ExplicitInitialized = true;
        }

        /// <summary>
        /// Throws if the chosen source was never set. Returns an empty list when the extension
        /// manager yields null, and otherwise flattens every resolver's types, keeping duplicates.
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            IEnumerable<IKnownTypeResolver> types = null;

            if(m_ExplicitInitialized)
            {
                if (m_Resolvers == null)
                {
                    throw new Exception("KnownTypeHelper is not initialized");
                }

                types = m_Resolvers;
            }
            else
            {
                if (m_ExtensionManager == null)
                {
                    throw new Exception("ExtensionManager is not initialized");
                }

                // Get types through configured Resolvers
                types = m_ExtensionManager.GetExtensions<IKnownTypeResolver>();
            }

            logger.Debug("TypeHelper->GetKnownTypes");

            IEnumerable<Type> knownTypes = new List<Type>();

            if (types != null)
            {
                IKnownTypeResolver[] typesArray = types.ToArray();
                logger.DebugFormat("Resolvers count: '{0}'", typesArray.Count());
                logger.DebugFormat("Resolvers: '{0}'", string.Join(", ", typesArray.Select((t => t.GetType().Name)).ToArray()));

                // SelectMany is deferred, so the counts and name list below, and every later
                // enumeration by the caller, call each resolver's GetTypes again.
                knownTypes = typesArray.SelectMany<IKnownTypeResolver, Type>((IKnownTypeResolver r) => r.GetTypes());
            }

            Console.WriteLine("KnownType count: '{0}'", knownTypes.Count());
            logger.DebugFormat("KnownType count: '{0}'", knownTypes.Count());
            logger.DebugFormat("KnownTypes: {0}", string.Join(", ", knownTypes.Select(t => t.Name).ToArray()));

            return knownTypes;
        }
    }
}
