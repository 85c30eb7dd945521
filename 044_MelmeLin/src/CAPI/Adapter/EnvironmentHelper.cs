/*
 * Lazily fetches TALEnvironment.Instance and caches it in a static field for the whole process. A
 * static lock serializes concurrent first callers so they do not fetch it at the same time.
 */
using System;
using Aladdin.CAPI.Environment;
using MelmeLin.Common.Exceptions;

namespace MelmeLin.CAPI.Adapter
{
    abstract class EnvironmentHelper
    {
        static readonly object locker = new object();

        static Aladdin.CAPI.Environment.TALEnvironment m_Environment = null;

        public static Aladdin.CAPI.Environment.TALEnvironment CurrentEnvironment
        {
            #region public static Aladdin.CAPI.Environment.TALEnvironment CurrentEnvironment { get; }
            get
            {
                lock (locker)
                {
                    if (m_Environment == null)
                    {
                        try
                        {
                            m_Environment = TALEnvironment.Instance;
                        }
                        catch (Exception ex)
                        {
                            // Any failure is rethrown as E_EAP_CAPI_INIT_ERROR; the field stays
                            // null, so the next access retries the fetch.
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_INIT_ERROR, ex);
                        }
                    }
                    return m_Environment;
                }
            }
            #endregion
        }
    }
}
