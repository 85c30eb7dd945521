using System;

namespace MelmeLin.Common.WCF.Extensions
{
    /// <summary>
    /// Контекст имени клиентской машины.
    /// </summary>
    public abstract class MachineNameContext
    {
        /// <summary>
        /// Локальное имя клиента.
        /// </summary>
        public string MachineName { get { return Environment.MachineName; } }

        /// <summary>
        /// Удаленное имя клиента.
        /// </summary>
        public string RemoteMachineName { get; set; }
    }
}
