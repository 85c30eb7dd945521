using System;
using System.Collections.Generic;

namespace Aladdin.EMS.Client.UI.Extensions
{
    /// <summary>
    /// Сопоставляет команды пакетной проверки токенов с их выполнением по идентификатору корреляции:
    /// когда выполнены все зарегистрированные команды пакета, пакет завершается; признак ошибки
    /// любой из них передается в обработчик завершения.
    /// </summary>
    public class ClientSyncCorrelator
    {
        private readonly Action<bool> m_BatchComplete;
        private readonly Dictionary<string, bool> m_Pending = new Dictionary<string, bool>();
        private bool m_Fault;

        public ClientSyncCorrelator(Action<bool> batchComplete)
        {
            SYRERIX.Common.Helpers.CheckNull(batchComplete, "batchComplete");
            m_BatchComplete = batchComplete;
        }

        public void Register(string correlationId, bool fault)
        {
            lock (m_Pending)
            {
                m_Pending[correlationId] = fault;
            }
        }

        public void Processed(string correlationId, bool fault)
        {
            bool fault2;
            lock (m_Pending)
            {
                bool registered;
                if (!m_Pending.TryGetValue(correlationId, out registered))
                    return;
                m_Pending.Remove(correlationId);
                m_Fault |= registered || fault;
                if (m_Pending.Count > 0)
                    return;
                fault2 = m_Fault;
                m_Fault = false;
            }
            m_BatchComplete(fault2);
        }
    }
}
