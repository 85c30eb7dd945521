using System;
using System.Net;
using log4net;

namespace MelmeLin.Common
{
    /// <summary>
    /// Включение протоколов безопасности (SSL/TLS) для исходящих соединений процесса.
    /// </summary>
    public static class SecurityProtocolHelper
    {
        /// <summary>
        /// Adds the given protocols to ServicePointManager.SecurityProtocol; None changes nothing.
        /// A protocol the runtime refuses is logged and the current setting stays.
        /// </summary>
        public static void EnableSecurityProtocol(ILog logger, SecurityProtocolType protocol)
        {
            if (protocol == SecurityProtocolType.None)
                return;
            try
            {
                ServicePointManager.SecurityProtocol |= (System.Net.SecurityProtocolType)protocol;
                if (logger != null)
                    logger.InfoFormat("Security protocols enabled: {0}", ServicePointManager.SecurityProtocol);
            }
            catch (Exception ex)
            {
                if (logger != null)
                    logger.Error(string.Format("Unable to enable security protocol {0}", protocol), ex);
            }
        }
    }
}
