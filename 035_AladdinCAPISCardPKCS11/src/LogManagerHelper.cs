using System;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Возвращает журнал log4net для типа.
    /// </summary>
    internal static class LogManagerHelper
    {
        public static log4net.ILog GetLogger(Type type)
        {
            return log4net.LogManager.GetLogger(type);
        }
    }
}
