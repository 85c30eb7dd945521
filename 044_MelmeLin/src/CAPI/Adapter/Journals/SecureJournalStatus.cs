using System;
using System.Collections.Generic;

using Aladdin.CAPI.SCard.SF;
using MelmeLin.Common.Tokens;
using EventSecureLog = MelmeLin.Common.Tokens.EventSecureLog;

namespace MelmeLin.CAPI.Adapter.Journals
{
    /// <summary>
    /// Статус безопасного журнала.
    /// </summary>
    sealed class SecureJournalStatus : IJournalStatus
    {
        /// <summary>
        /// Возвращает размер журнала.
        /// </summary>
        public UInt32 Size { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SecureJournalStatus"/> значением <see cref="Size"/>.
        /// </summary>
        /// <param name="journal"> Журнал, для которого нужно принять.</param>
        public SecureJournalStatus(IJournal<EventSecureLog_3_5_3> journal)
        {
            Size = journal.GetSize();
        }
    }

    /// <summary>
    /// Перечислитель записей безопасного журнала.
    /// </summary>
    sealed class SecureJournalEnumerator : BaseJournalEnumerator<EventSecureLog, Aladdin.CAPI.SCard.SF.EventSecureLog_3_5_3>
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SecureJournalEnumerator"/> значением <see cref="BaseJournalEnumerator{EventType,NativeEvenLogType}.Journal"/>.
        /// </summary>
        /// <param name="journal">Обход безопасного журнала.</param>
        public SecureJournalEnumerator(IJournal<EventSecureLog_3_5_3> journal)
            :
                base(journal)
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SecureJournalEnumerator"/> значением <see cref="BaseJournalEnumerator{EventType,NativeEvenLogType}.Journal"/> и 
        /// <see cref="BaseJournalEnumerator{EventType,NativeEvenLogType}.EventBuffer"/>.
        /// </summary>
        /// <param name="cursor"> Объект, задающий начальную позицию для обхода безопасного журнала.</param>
        /// <param name="journal"> Обход безопасного журнала.</param>
        public SecureJournalEnumerator(JournalCursor cursor, IJournal<EventSecureLog_3_5_3> journal)
            :
                base(journal)
        {
            ValidateCursor(cursor);
        }

        /// <summary>
        /// Конвертирует запись журнала из контейнера в объект, содержащий запись журнала на смарт-карте.
        /// <seealso name="BaseJournalEnumerator{EventType,NativeEvenLogType}.ConvertEvent"/>
        /// </summary>
        /// <param name="ev"><see cref="EventSecureLog"/> Запись журнала из контейнера.</param>
        /// <returns><see cref="EventSecureLog"/> Запись журнала на смарт-карте.</returns>
        protected override EventSecureLog ConvertEvent(Aladdin.CAPI.SCard.SF.EventSecureLog_3_5_3 ev)
        {
            var logEvent = new EventSecureLog();

            logEvent.EnvironmentId = ev.EnvironmentId;
            logEvent.Position = ev.Offset;
            // The category is derived from the converted type, so the type must be set first.
            logEvent.EventType = ConvertEventType(ev.EventType);
            logEvent.EventCategory = ConvertTypeToCategory(logEvent.EventType);
            logEvent.Time = ConvertToDateTime(ev.Time);
            logEvent.HostName = ev.HostName;

            logEvent.UserName = ev.UserName;

            return logEvent;
        }

        /// <summary>
        /// Конвертирует поле с типом записи из объекта в объект перечисления <see cref="EventTypeEnum"/>.
        /// </summary>
        /// <param name="evType">Тип записи.</param>
        /// <returns><see cref="EventTypeEnum"/> - тип записи.</returns>
        EventTypeEnum ConvertEventType(SecureLogEventTypeEnum evType)
        {
            // Any native type without a case here throws ArgumentException, so a new native event
            // type breaks enumeration until it is mapped.
            switch (evType)
            {
                case SecureLogEventTypeEnum.LMA:
                    return EventTypeEnum.LMA;
                case SecureLogEventTypeEnum.LMO:
                    return EventTypeEnum.LMO;
                case SecureLogEventTypeEnum.LMS:
                    return EventTypeEnum.LMS;
                case SecureLogEventTypeEnum.LIU:
                    return EventTypeEnum.LIU;
                case SecureLogEventTypeEnum.LUU:
                    return EventTypeEnum.LUU;
                case SecureLogEventTypeEnum.LIA:
                    return EventTypeEnum.LIA;
                case SecureLogEventTypeEnum.LUA:
                    return EventTypeEnum.LUA;
                case SecureLogEventTypeEnum.RDJ:
                    return EventTypeEnum.RDJ;
                case SecureLogEventTypeEnum.DKM:
                    return EventTypeEnum.DKM;
                case SecureLogEventTypeEnum.AKM:
                    return EventTypeEnum.AKM;
                case SecureLogEventTypeEnum.CPN:
                    return EventTypeEnum.CPN;
                case SecureLogEventTypeEnum.CLI:
                    return EventTypeEnum.CLI;
                case SecureLogEventTypeEnum.AUU:
                    return EventTypeEnum.AUU;
                case SecureLogEventTypeEnum.LUM:
                    return EventTypeEnum.LUM;
                case SecureLogEventTypeEnum.UPN:
                    return EventTypeEnum.UPN;
                case SecureLogEventTypeEnum.ERS:
                    return EventTypeEnum.ERS;
                case SecureLogEventTypeEnum.ITC:
                    return EventTypeEnum.ITC;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Читает несколько записей журнала. Количество дополняемых записей зависит от реализации метода.
        /// </summary>
        protected override void ReadMoreEvents()
        {
            // The offset is passed by value while m_JournalOffset is overwritten through the out
            // parameter. It then points at the next record for the following call.
            var offset = m_JournalOffset;
            try
            {
                // The secure journal is read one record per call.
                var events = Journal.Read(offset, 1, out m_JournalOffset);
                EventBuffer.AddRange(events);
            }
            catch (ParseJournalException)
            {
                // A parse failure ends iteration quietly once at least one record is buffered. It
                // surfaces only if the very first read fails.
                if (EventBuffer.Empty) // если парсер не распарсил первый журнал, то нужно бросить исключение
                    throw;
            }            
        }
    }
}
