/*
 * Keeps a set of slot caches refreshed on a background thread and answers slot lookups from them.
 * The constructor registers one JcSlotCache under JC_MODULE and then starts the worker. The worker
 * calls UpdateCache on every registered cache every 500 ms until Stop clears the running flag or
 * errors recur. Dispose stops the worker and waits for it to end.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Aladdin.CAPI.SCard.PKCS11
{
    class SlotCacheProcessor : IDisposable
    {
        const int m_cWaitTimeoutMilliSeconds = 500;
        Thread m_Thread;

        /// <summary>
        /// Filled only by RegisterCache before Run starts the worker, so afterwards the worker and
        /// FindSlotInCache only read it.
        /// </summary>
        Dictionary<SlotCacheTypeEnum, SlotCache> m_CacheList = new Dictionary<SlotCacheTypeEnum, SlotCache>();

        private bool m_Disposed;
        private AtomicFlag m_IsRunning = new AtomicFlag();

        /// <summary>
        /// Uses Interlocked so the worker sees the flag that Stop clears from another thread.
        /// </summary>
        class AtomicFlag
        {
            private long m_Flag;
            public bool Value
            {
                get { return Interlocked.Read(ref m_Flag) == 1; }
                set { Interlocked.Exchange(ref m_Flag, value ? 1 : 0); }
            }
        }

        protected readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger("ServicesLogging");

        public SlotCacheProcessor()
        {
            RegisterCache(new JcSlotCache(), SlotCacheTypeEnum.JC_MODULE);

            Run();
        }

        ~SlotCacheProcessor()
        {
            Dispose(false);
        }

        private void RegisterCache(SlotCache cache, SlotCacheTypeEnum cacheType)
        {
            m_CacheList.Add(cacheType, cache);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any cacheType not registered, and
        /// only JC_MODULE is.
        /// </summary>
        public uint FindSlotInCache(SlotCacheTypeEnum cacheType, string reader, uint appType)
        {
            return m_CacheList[cacheType].FindSlot(reader, appType);
        }

        private void Run()
        {
            m_IsRunning.Value = true;
            m_Thread = new Thread(() =>
            {
                int nNumOfFailures = 0;
                while (m_IsRunning.Value)
                {
                    bool bErrorOccurred = false;
                    foreach (var item in m_CacheList)
                    {
                        try
                        {
                            item.Value.UpdateCache();
                        }
                        catch (Exception ex)
                        {
                            m_Logger.Error(ex);
                            bErrorOccurred = true;
                        }
                    }

                    if (bErrorOccurred)
                    {
                        // A failure counts once per pass, however many caches threw. Errors on
                        // three passes in a row give counts 1, 2, 3, and 3 > 2 ends the thread.
                        // One clean pass resets the count to 0.
                        if (++nNumOfFailures > 2)
                        {
                            m_Logger.Error("Stopping SlotCacheProcessor on 3rd failure");
                            return;
                        }
                    }
                    else
                    {
                        nNumOfFailures = 0;
                    }

                    Thread.Sleep(m_cWaitTimeoutMilliSeconds);
                }
            });

            // A background thread does not keep the process alive at exit.
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        private void Stop()
        {
            m_IsRunning.Value = false;
            if (m_Thread != null)
            {
                // Blocks until the current update and sleep finish, or returns at once if the
                // worker has already exited.
                m_Thread.Join();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls stop the worker only once.
            if (!this.m_Disposed)
            {
                this.m_Disposed = true;

                Stop();
            }
        }
    }
}
