using System.Reflection;

//
// Сведения о сборке формируются из следующих четырех значений: 
//
//      Основной номер версии
//      Дополнительный номер версии 
//      Номер сборки
//      Редакция
//
[assembly: AssemblyVersion("2.0.0.0")]

//
// Используйте элементы управления ниже для того, чтобы управлять значениями, которые связаны со сборкой.
//
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("Example Vendor")]
[assembly: AssemblyProduct("JaCarta Enterprise Access Point")]
[assembly: AssemblyCopyright("© Example Vendor, 2011-2018")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

#if DEBUG
[assembly: AssemblyConfiguration("Debug")]
#else
[assembly: AssemblyConfiguration("Release")]
#endif
