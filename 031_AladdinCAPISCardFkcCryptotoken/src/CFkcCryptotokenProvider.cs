using log4net;
using log4net.Config;
using log4net.Layout;
using log4net.Appender;


using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.Apdu;
using Aladdin.Logging;


namespace Aladdin.CAPI.SCard.FkcCryptotoken
{
    /// <summary>
    /// Провайдер апплета FkcCryptotoken
    /// </summary>
    public class CFkcCryptotokenProvider : IAppletProvider
    {
        /// <summary>
        /// Добавлен logger для трассировки.
        /// </summary>
        private log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");

        /// <summary>
        /// Passed to every applet this provider creates.
        /// </summary>
        IEnvironment environment;
        /// <summary>
        /// Конструктор провайдера.
        /// </summary>
        [PublicAspect]
        public CFkcCryptotokenProvider(IEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// определяет требуется ли блокировка ресурса
        /// </summary>
        public virtual LockRequierdEnum LockRequired
        {
            get
            {
                // Always Yes, so the resource is locked for every operation.
                return LockRequierdEnum.needLock;
            }
        }

        /// <summary>
        /// Необходим перебор аплетов, т.к. замок не обязательно содержит именно этот аплет
        /// </summary>
        public IAppletDescription[] SupportedApplets 
        {
            get 
            { 
               // A new applet is created on each read and has no reader session, so it serves only
               // as a description.
               return new IAppletDescription[] { new CFkcCryptotokenApplet(environment) };
            }
        }

        /// <summary>
        /// Возвращает перечень найденных апплетов или null.
        /// </summary>
        /// <param name="reader_session">Сессия считывателя.</param>
        /// <returns>Перечень найденных апплетов или null.</returns>
        [PublicAspect]
        public IApplet[] GetSCardApplets(IReaderSession reader_session)
        {
            // Апплет FkcCryptotoken не имеет выделенного AID.
            CFkcApduApplet fkc_apdu_applet = new CFkcApduApplet(reader_session);

            // Presence is checked by sending commands through the session, because this applet has
            // no AID to select.
            if (fkc_apdu_applet.CheckIfExist())
            {
                return new IApplet[] { new CFkcCryptotokenApplet(environment, reader_session) };
            }
            else
            {
                // When nothing is found, an empty array is returned rather than null, despite what
                // the summary says.
                return new IApplet[] {};
            }
        }
    }
}
