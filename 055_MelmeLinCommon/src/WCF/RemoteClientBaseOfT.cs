using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace MelmeLin.Common.WCF
{
    /// <summary>
    /// Клиент сервиса с контрактом TChannel: привязка и адрес строятся по Url (см. CreateBindingByUrl),
    /// каждый вызов идёт через свой канал одной фабрики.
    /// </summary>
    public abstract class RemoteClientBase<TChannel> : RemoteClientBase where TChannel : class
    {
        /// <summary>
        /// Фабрика каналов; до первого вызова в её конечную точку можно добавить поведения.
        /// </summary>
        protected ChannelFactoryWrapper m_factoryWrapper;

        /// <summary>
        /// Строит привязку по схеме Url и фабрику каналов к этому адресу.
        /// </summary>
        protected void InitByUrl(string url, bool withSecurity)
        {
            CreateBindingByUrl(url, withSecurity);
            if (m_factoryWrapper != null)
            {
                m_factoryWrapper.Close();
            }
            m_factoryWrapper = new ChannelFactoryWrapper(new ChannelFactory<TChannel>(m_BaseBinding, m_EndPoint));
        }

        /// <summary>
        /// Учётные данные клиента фабрики.
        /// </summary>
        protected ClientCredentials Credential
        {
            get { return m_factoryWrapper.Factory.Credentials; }
        }

        /// <summary>
        /// Фабрика создана и не закрыта из-за ошибки.
        /// </summary>
        public override bool Connected
        {
            get
            {
                return m_factoryWrapper != null
                    && m_factoryWrapper.Factory.State != CommunicationState.Faulted
                    && m_factoryWrapper.Factory.State != CommunicationState.Closed;
            }
        }

        protected void DoWithValidation(Action<TChannel> action)
        {
            DoWithValidation<object>(channel =>
            {
                action(channel);
                return null;
            });
        }

        /// <summary>
        /// Вызов через новый канал: после успеха канал закрывается, после ошибки прерывается, а
        /// ошибка идёт дальше.
        /// </summary>
        protected TResult DoWithValidation<TResult>(Func<TChannel, TResult> action)
        {
            if (m_factoryWrapper == null)
            {
                throw new InvalidOperationException("The client is not initialized: InitByUrl was not called.");
            }

            TChannel channel;
            // Mono's CreateChannel opens a new factory unguarded: a second thread's call while it
            // opens failed ("not at created state but at Opening state").
            ChannelFactoryWrapper wrapper = m_factoryWrapper;
            lock (wrapper)
                channel = wrapper.Factory.CreateChannel();
            var communicationObject = (ICommunicationObject)channel;
            try
            {
                // Mono's net.tcp channel waits for the service's preamble answer without the binding's
                // OpenTimeout, and now and then that answer never comes: the open gets that time, and
                // fails after it as on Windows.
                IAsyncResult opening = communicationObject.BeginOpen(null, null);
                if (!opening.AsyncWaitHandle.WaitOne(wrapper.Factory.Endpoint.Binding.OpenTimeout))
                    throw new TimeoutException("The channel to " + wrapper.FactoryEndpoint.Address + " was not opened within " + wrapper.Factory.Endpoint.Binding.OpenTimeout + ".");
                communicationObject.EndOpen(opening);
                TResult result = action(channel);
                communicationObject.Close();
                return result;
            }
            catch (Exception ex)
            {
                logger.Debug("Remote call failed.", ex);
                // A fault leaves the channel usable: it is closed. Under Mono aborting a channel also
                // disposes the factory's shared inner factory, so later calls (e.g. after the service
                // restarts) go through a new factory on the same endpoint (behaviors, credentials).
                if (ex is FaultException)
                    communicationObject.Close();
                else
                {
                    communicationObject.Abort();
                    m_factoryWrapper = new ChannelFactoryWrapper(new ChannelFactory<TChannel>(m_factoryWrapper.FactoryEndpoint));
                }
                throw;
            }
        }

        /// <summary>
        /// Фабрика каналов и её конечная точка.
        /// </summary>
        protected class ChannelFactoryWrapper
        {
            public ChannelFactoryWrapper(ChannelFactory<TChannel> factory)
            {
                Factory = factory;
            }

            public ChannelFactory<TChannel> Factory { get; private set; }

            public ServiceEndpoint FactoryEndpoint
            {
                get { return Factory.Endpoint; }
            }

            public void Close()
            {
                if (Factory.State == CommunicationState.Opened)
                {
                    Factory.Close();
                }
                else
                {
                    Factory.Abort();
                }
            }
        }
    }
}
