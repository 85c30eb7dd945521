using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Threading;
using Aladdin.CAPI.SCard;
using log4net;

namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
	// Сервис форматирования
	class CFkcCryptotokenFormat : IAppletFormat, IAppletService, IAppletServiceDescription
	{
		// Конструктор
		public CFkcCryptotokenFormat()
		{
			// Выполнить предварительные действия 
			m_log = LogManager.GetLogger("ServicesLogging");
		}

		// Конструктор
		public CFkcCryptotokenFormat(
			IAppletDescription applet_description,	// описание Applet
			IReaderSession reader_session,          // параметры устройства
			IEnvironment env                        // описание окружения
			)
		{
			// Выполнить предварительные действия 
			m_log = LogManager.GetLogger("ServicesLogging");
			
			// Сохранить параметры
			m_applet_description = applet_description;
			// Reader session and environment are used on every run of Execute; the parameterless
			// constructor leaves them null, so Execute on such an instance fails inside the try
			// and then throws again in the catch when it reads the applet description.
			m_reader_session     = reader_session;
			// Providers are fetched from the environment at each Execute, not cached here, so each
			// run sees the providers available at that moment.
			m_env                = env;
		}
		
		// Выполнить форматирование
		public void Execute(FormatParams format_params, ProgressCallback format_status)
		{	        
			// выполнить форматирование
			try
			{   
				// Перебрать все подключенные токены
			    foreach (IProvider provider in m_env.GetAvailableProviders(m_applet_description))
				{
					// Открыть хранилище под учетную запись
					ProviderStore store = provider.GetStore(m_reader_session.Reader.Name); 

					// Перечислить все контейнеры хранилища
					string[] names = store.EnumerateContainers(m_reader_session.Reader);

					// Удаляем ключи
					foreach (string name in Array.FindAll(names, name => name.Contains(m_reader_session.Reader.Name)))
					{
						// Открыть контейнер
						using(Container container = store.OpenContainer(
							info: store.GetContainerInfo(name), mode: FileAccess.ReadWrite, authentication: null
						)) store.DeleteContainer(info: store.GetContainerInfo(name), authentication: null);
					}
				}
			}
	        catch(Exception error) 
	        { 
	            // для индикатора
			    format_status(m_reader_session, false, error.Message); 
	                       
	            // сообщить об ошибке 
                m_log.ErrorFormat("Applet '{0}' format error: {1}", m_applet_description.DisplayName(null), error.Message);
	        }
		}
		
		// Выполнить форматирование не синхронно
        public Thread ExecuteAsync(FormatParams format_params, ProgressCallback format_status)
		{ 
            // выполнить форматирование
            Thread thread = new Thread(() => Execute(format_params, format_status));

            // запустить поток выполнения
            thread.Start();

            // вернуть поток выполнения
            return thread;
		} 
			
		// Определить доступность сервиса для токена
		public bool IsFormatted()
		{
			// апплет доступен всегда
			return true;
		}
        
		// Описание сервиса
		public IAppletServiceDescription Description { get { return this; } }

		// Сделать устройство текущим
		public void Select()
		{
		} 

		//////////////////////////////////////////////////////////////////////
		// Описание сервиса
		//////////////////////////////////////////////////////////////////////

		// Тип сервиса
		public Type ServiceType
		{
			// Тип сервиса
			get { return typeof(IAppletFormat); }
		}

		// Наименование сервиса
		public string DisplayName(CultureInfo culture)
		{
			// Наименование сервиса
			return "Cryptotoken FKC initialization service";
		}
		
		//////////////////////////////////////////////////////////////////////
		// Закрытые переменные
		//////////////////////////////////////////////////////////////////////
		private log4net.ILog m_log;

		// Описание Applet
		private IAppletDescription m_applet_description;

		// Закрытые переменные
		private IReaderSession m_reader_session;   // Параметры устройства
		
		// Описание окружения
		private IEnvironment   m_env;
	};
}
