using System;
using System.IO;
using System.Reflection;

namespace SYRERIX.Common
{
  /// <summary>
  /// Какие-то общие методы, которые можно применить к
  /// экземплярам класса Assembly. Добавляют дополнительную
  /// информацию из мета-данных к стандартным.
  /// </summary>
  public static class AssemblyHelper
  {
    /// <summary>
    /// Возвращает версию сборки.
    /// </summary>
    public static Version GetVersion(this Assembly assembly)
    {
      // This is the AssemblyVersion from the assembly name, not the file version.
      return assembly.GetName().Version;
    }

    /// <summary>
    /// Возвращает краткое название сборки по атрибуту
    /// AssemblyTitle. Если значение совпадает с пустым значением
    /// (присвоенным по умолчанию), вернется имя файла сборки
    /// без указания пути и расширения.
    /// </summary>
    public static string GetTitle(this Assembly assembly)
    {
      // Only attributes declared on the assembly itself are read, and only the first one found is
      // used.
      Object[] attributes =
        assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

      if (attributes.Length > 0)
      {
        AssemblyTitleAttribute titleAttribute =
          (AssemblyTitleAttribute) attributes[0];
        // An empty title counts as unset and falls through to the file name.
        if (titleAttribute.Title != "")
          return titleAttribute.Title;
      }
      return Path.GetFileNameWithoutExtension(
            assembly.CodeBase);
    }

    /// <summary>
    /// Возвращает описание сборки по атрибуту
    /// AssemblyDescription.
    /// </summary>
    public static string GetDescription(this Assembly assembly)
    {
      Object[] attributes =
        assembly.GetCustomAttributes(
        typeof(AssemblyDescriptionAttribute), false);

      // A missing attribute yields an empty string rather than null, so callers can use the result
      // without a null check.
      return attributes.Length == 0 ? "" :
        ((AssemblyDescriptionAttribute) attributes[0]).Description;
    }

    /// <summary>
    /// Возвращает название продукта по атрибуту
    /// AssemblyProduct.
    /// </summary>
    public static string GetProduct(this Assembly assembly)
    {
      Object[] attributes = assembly.GetCustomAttributes(
        typeof(AssemblyProductAttribute), false);

      return attributes.Length == 0 ? "" :
        ((AssemblyProductAttribute) attributes[0]).Product;
    }

    /// <summary>
    /// Возвращает информацию об авторских правах по атрибуту
    /// AssemblyCopyright.
    /// </summary>
    public static string GetCopyright(this Assembly assembly)
    {
      Object[] attributes = assembly.GetCustomAttributes(
        typeof(AssemblyCopyrightAttribute), false);

      return attributes.Length == 0 ? "" :
        ((AssemblyCopyrightAttribute) attributes[0]).Copyright;
    }

    /// <summary>
    /// Возвращает название компании по атрибуту
    /// AssemblyCompany.
    /// </summary>
    public static string GetCompany(this Assembly assembly)
    {
      Object[] attributes = assembly.GetCustomAttributes(
        typeof(AssemblyCompanyAttribute), false);

      return attributes.Length == 0 ? "" :
        ((AssemblyCompanyAttribute) attributes[0]).Company;
    }

    /// <summary>
    /// Возвращает версию сборки, загруженной только для
    /// анализа (ReflectionOnly).
    /// </summary>
    public static Version ReflectionOnlyGetVersion(this Assembly assembly)
    {
      return assembly.GetName().Version;
    }

    /// <summary>
    /// Возвращает название компании сборки, загруженной только
    /// для анализа: атрибуты читаются через CustomAttributeData.
    /// </summary>
    public static string ReflectionOnlyGetCompany(this Assembly assembly)
    {
      return ReflectionOnlyGetAttributeText(assembly, typeof(AssemblyCompanyAttribute));
    }

    /// <summary>
    /// Возвращает название продукта сборки, загруженной только
    /// для анализа.
    /// </summary>
    public static string ReflectionOnlyGetProduct(this Assembly assembly)
    {
      return ReflectionOnlyGetAttributeText(assembly, typeof(AssemblyProductAttribute));
    }

    /// <summary>
    /// Возвращает описание сборки, загруженной только для анализа.
    /// </summary>
    public static string ReflectionOnlyGetDescription(this Assembly assembly)
    {
      return ReflectionOnlyGetAttributeText(assembly, typeof(AssemblyDescriptionAttribute));
    }

    private static string ReflectionOnlyGetAttributeText(Assembly assembly, Type attributeType)
    {
      foreach (CustomAttributeData data in CustomAttributeData.GetCustomAttributes(assembly))
      {
        // Types are compared by full name: in the reflection-only context the attribute type is
        // another Type object than the one loaded for execution.
        if (data.Constructor.DeclaringType.FullName == attributeType.FullName
            && data.ConstructorArguments.Count == 1)
          return (string) data.ConstructorArguments[0].Value;
      }
      return "";
    }
  }
}
