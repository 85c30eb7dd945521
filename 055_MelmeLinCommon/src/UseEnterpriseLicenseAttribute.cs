namespace MelmeLin.Common
{
    using System;

    /// <summary>
    /// Помечает элемент, доступный только с корпоративной лицензией EAP.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class UseEnterpriseLicenseAttribute : Attribute
    {
    }
}
