using System.Reflection;

[assembly: AssemblyCompany("Example Corp")]
[assembly: AssemblyCopyright("Copyright © Example Corp 2012")]

[assembly: AssemblyVersion("5.2.0.1245")]
[assembly: AssemblyFileVersion("5.1.0.0")]
[assembly: AssemblyInformationalVersion("5.1.0.*")]
