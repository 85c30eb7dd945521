/*
 * Adapts the program's ILog interface to log4net: Write looks up the log4net logger named after
 * the source and forwards the message at the matching level.
 */
using System;
using Aladdin.Logging;
using log4net.Config;

namespace Aladdin.CAPI.Environment
{
    public class Log4Net : ILog
    {
        /// <summary>
        /// The class holds no fields, so one shared instance serves every caller.
        /// </summary>
        public static readonly Log4Net Instance = new Log4Net();

        public void Write(string source, LogLevel level, string message)
        {
            log4net.ILog logger = log4net.LogManager.GetLogger(source);
            // Any LogLevel value not matched below is dropped without being written.
            switch (level)
            {
                case LogLevel.Info:
                    logger.Info(message);
                    break;
                case LogLevel.Debug:
                    logger.Debug(message);
                    break;
                case LogLevel.Warn:
                    logger.Warn(message);
                    break;
                case LogLevel.Error:
                    logger.Error(message);
                    break;
                case LogLevel.Fatal:
                    logger.Fatal(message);
                    break;
            }
        }
    }
}
