using System;
using System.Runtime.InteropServices;

namespace MelmeLin.Common.Interop
{
    /// <summary>
    /// Обертка над COM-объектом с поздним связыванием (по ProgID). Без зарегистрированного
    /// ProgID (например, вне Windows) конструктор завершается исключением COMException.
    /// </summary>
    public class COMWrapper : IDisposable
    {
        protected readonly Type m_ComType;
        protected object m_ComInstance;

        public COMWrapper(string progId)
        {
            m_ComType = Type.GetTypeFromProgID(progId, false);
            if (m_ComType == null)
                throw new COMException(string.Format("COM class '{0}' is not registered", progId));
            m_ComInstance = Activator.CreateInstance(m_ComType);
        }

        public void Dispose()
        {
            object instance = m_ComInstance;
            m_ComInstance = null;
            if (instance != null && Marshal.IsComObject(instance))
                Marshal.ReleaseComObject(instance);
        }
    }
}
