// Stand-in for SYRERIX.Common.LocaleMessages (SYRERIX framework, not in the tree):
// a catalogue of localized texts (exception IDs, enum values) drawn from the .resources
// of registered assemblies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace SYRERIX.Common
{
    public class LocaleMessages
    {
        private static readonly LocaleMessages s_GlobalInstance = new LocaleMessages();

        private readonly object m_Lock = new object();
        private readonly List<Assembly> m_Assemblies = new List<Assembly>();
        private readonly Dictionary<string, ResourceManager> m_Managers = new Dictionary<string, ResourceManager>();

        public static LocaleMessages GlobalInstance
        {
            get { return s_GlobalInstance; }
        }

        /// <summary>Registers an assembly whose resources hold message texts.</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            Helpers.CheckNull(assembly, "assembly");
            lock (m_Lock)
            {
                if (!m_Assemblies.Contains(assembly))
                    m_Assemblies.Add(assembly);
            }
        }

        /// <summary>
        /// Looks up the text for id on behalf of type and formats it with args. The resources named
        /// after the type and its bases are tried first ("N.XxxException" → "N.XxxMessages"), then
        /// every resource of the type's assembly and of the registered assemblies. Returns null when
        /// no text is found.
        /// </summary>
        public string GetString(Type type, string id, params object[] args)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            string text = null;
            lock (m_Lock)
            {
                for (Type t = type; t != null && text == null; t = t.BaseType)
                {
                    string baseName = t.FullName;
                    if (baseName == null)
                        continue;
                    if (baseName.EndsWith("Exception", StringComparison.Ordinal))
                        text = Lookup(t.Assembly, baseName.Substring(0, baseName.Length - "Exception".Length) + "Messages", id);
                    if (text == null)
                        text = Lookup(t.Assembly, baseName, id);
                }

                if (text == null && type != null)
                    text = LookupAll(type.Assembly, id);

                for (int i = 0; i < m_Assemblies.Count && text == null; i++)
                    text = LookupAll(m_Assemblies[i], id);
            }

            if (text == null)
                return null;
            if (args == null || args.Length == 0)
                return text;
            try
            {
                return string.Format(CultureInfo.CurrentCulture, text, args);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        private string LookupAll(Assembly assembly, string id)
        {
            string[] names;
            try
            {
                names = assembly.GetManifestResourceNames();
            }
            catch (NotSupportedException)
            {
                return null;
            }
            foreach (string name in names)
            {
                if (!name.EndsWith(".resources", StringComparison.Ordinal))
                    continue;
                string text = Lookup(assembly, name.Substring(0, name.Length - ".resources".Length), id);
                if (text != null)
                    return text;
            }
            return null;
        }

        private string Lookup(Assembly assembly, string baseName, string id)
        {
            if (assembly.GetManifestResourceInfo(baseName + ".resources") == null)
                return null;

            string key = assembly.FullName + "|" + baseName;
            ResourceManager manager;
            if (!m_Managers.TryGetValue(key, out manager))
            {
                manager = new ResourceManager(baseName, assembly);
                m_Managers.Add(key, manager);
            }
            try
            {
                return manager.GetString(id, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                // The resource exists but is not a string.
                return null;
            }
        }
    }
}
