/*
 * Loads table definitions stored as XML resources inside an assembly. GetDictionaries picks
 * manifest resources whose names start with the given namespace prefix and end in ".xml", sorts
 * them by name, and reads each as text. GetParsedDictionaries parses each text into an XDocument
 * and passes it to a DataDictionaryParser set to the current UI culture and the given resource
 * managers, then collects every DataDictionary produced.
 */
namespace MelmeLin.Common.Database.Dictionaries
{
#pragma warning disable 1591

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using System.Resources;
  using System.Globalization;
  using System.Xml.Linq;
  using System.IO;

  public static class DataDictionaryHelper
  {
    public static IEnumerable<string> GetDictionaries(Assembly assembly, string resourceNamespace)
    {
      // Sorting by resource name fixes the load order; for example, "Ns.a.xml" is read before
      // "Ns.b.xml".
      var resourceNames = assembly.GetManifestResourceNames()
        .Where(name => name.StartsWith(resourceNamespace) && name.EndsWith(".xml"))
        .OrderBy(name => name)
        .ToArray();

      var definitions = new List<string>();
      foreach (var resourceName in resourceNames)
      {
        using (var stream = assembly.GetManifestResourceStream(resourceName))
        {
          using (var sr = new StreamReader(stream))
          {
            definitions.Add(sr.ReadToEnd());
          }
        }
      }
      return definitions;
    }

    public static IEnumerable<DataDictionary> GetParsedDictionaries(Assembly assembly, string resourceNamespace, ResourceManager[] resourceManagers)
    {
      var parser = new DataDictionaryParser(CultureInfo.CurrentUICulture, resourceManagers);
      
      var dictionaries = new List<DataDictionary>();

      var definitions = GetDictionaries(assembly, resourceNamespace);

      // One malformed definition makes XDocument.Parse throw, and that stops the whole load.
      foreach (string definition in definitions)
      {
        XDocument document = XDocument.Parse(definition);
        dictionaries.AddRange(parser.Parse(document));
      }

      return dictionaries;
    }
  }
#pragma warning restore 1591
}
