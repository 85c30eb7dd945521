using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.CAPI.SCard.SF;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CAPI.Adapter.Journals
{
    /// <summary>
    /// Статус журнала НСД.
    /// </summary>
    class NsdJournalStatus : IJournalStatus
    {
        /// <summary>
        /// Возвращает размер журнала.
        /// </summary>
        public UInt32 Size { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NsdJournalStatus"/> значением <see cref="Size"/>.
        /// </summary>
        /// <param name="journal"> Журнал, для которого нужно принять.</param>
        public NsdJournalStatus(IJournal<Aladdin.CAPI.SCard.SF.EventNsdLog> journal)
        {
            Size = journal.GetSize();
        }
    }

    /// <summary>
    /// Перечислитель запиcей журнала НСД.
    /// </summary>
    sealed class NsdJournalEnumerator : BaseJournalEnumerator<MelmeLin.Common.Tokens.EventNsdLog, Aladdin.CAPI.SCard.SF.EventNsdLog>
    {
        /// <summary>
        /// Keys are compared by content with SequenceEqual in a linear scan, never by dictionary
        /// lookup, because byte array keys hash by reference. Each label is 16 bytes: 15 padded
        /// characters plus a terminating zero.
        /// </summary>
        private static Dictionary<byte[], EventTypeEnum> m_EventTypes = new Dictionary<byte[], EventTypeEnum>()
        {
            {new byte[] {(byte)'J', (byte)'O', (byte)'U', (byte)'R', (byte)'N', (byte)'A', (byte)'L', (byte)' ',(byte)' ', (byte)'C', (byte)'R', (byte)'E', (byte)'A', (byte)'T', (byte)'E', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.CRJ},
            {new byte[] {(byte)'J', (byte)'O', (byte)'U', (byte)'R', (byte)'N', (byte)'A', (byte)'L', (byte)' ', (byte)'F',  (byte)'L', (byte)'U', (byte)'S', (byte)'H', (byte)'E', (byte)'D', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.CLJ},
            {new byte[] {(byte)'A', (byte)'U', (byte)'T', (byte)'H', (byte)'E', (byte)'N', (byte)' ', (byte)' ', (byte)'F', (byte)'A', (byte)'I', (byte)'L', (byte)'U', (byte)'R', (byte)'E', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.UA},
            {new byte[] {(byte)'M', (byte)'O', (byte)'U', (byte)'N', (byte)'T', (byte)' ', (byte)' ', (byte)' ', (byte)'F', (byte)'A', (byte)'I', (byte)'L', (byte)'U', (byte)'R', (byte)'E', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.UC},
            {new byte[] {(byte)'O', (byte)'F', (byte)'F', (byte)'M', (byte)'O', (byte)'U', (byte)'N', (byte)'T', (byte)'F', (byte)'A', (byte)'I', (byte)'L', (byte)'U', (byte)'R', (byte)'E', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.UOC},
            {new byte[] {(byte)'G', (byte)'E', (byte)'N', (byte)' ', (byte)'K', (byte)'E', (byte)'Y', (byte)' ', (byte)'F', (byte)'A', (byte)'I', (byte)'L', (byte)'U', (byte)'R', (byte)'E', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.UAKG},
            {new byte[] {(byte)'E', (byte)'R', (byte)'A', (byte)'S', (byte)'E', (byte)' ', (byte)' ', (byte)'S', (byte)'D', (byte)' ',  (byte)' ', (byte)'C', (byte)'A', (byte)'R', (byte)'D', (byte)0x00}, MelmeLin.Common.Tokens.EventTypeEnum.CLF}
        };

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NsdJournalEnumerator"/> значением <see cref="Journal"/>.
        /// </summary>
        /// <param name="journal">Обход журнала НСД.</param>
        public NsdJournalEnumerator(IJournal<Aladdin.CAPI.SCard.SF.EventNsdLog> journal)
            :
                base(journal)
        { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NsdJournalEnumerator"/> значениями <see cref="BaseJournalEnumerator{EventNsdLog, NativeEvenLog}.Journal"/>  и 
        /// <see cref="BaseJournalEnumerator{EventNsdLog,NativeEvenLog}.EventBuffer"/>.
        /// </summary>
        /// <param name="cursor"> Объект, задающий начальную позицию для обхода журнала НСД.</param>
        /// <param name="journal"> Обход журнала НСД.</param>
        public NsdJournalEnumerator(JournalCursor cursor, IJournal<Aladdin.CAPI.SCard.SF.EventNsdLog> journal)
            :
                base(journal)
        {
            ValidateCursor(cursor);
        }

        /// <summary>
        /// Конвертирует запись журнала из контейнера в объект, содержащий запись журнала на смарт-карте.
        /// <seealso name="BaseJournalEnumerator{EventType, NativeEvenLogType}.ConvertEvent"/>
        /// </summary>
        /// <param name="ev"><see cref="EventNsdLog"/> Запись журнала из контейнера.</param>
        /// <returns><see cref="EventNsdLog"/> Запись журнала на смарт-карте.</returns>
        protected override MelmeLin.Common.Tokens.EventNsdLog ConvertEvent(Aladdin.CAPI.SCard.SF.EventNsdLog ev)
        {
            var logEvent = new MelmeLin.Common.Tokens.EventNsdLog();

            logEvent.Position = ev.Position;
            logEvent.EnvironmentId = ev.EnvironmentId;
            // The category is derived from the type, so the type must be set first.
            logEvent.EventType = ConvertEventLabelToEventType(ev.EventLabel);
            logEvent.EventCategory = ConvertTypeToCategory(logEvent.EventType);
            logEvent.Id = ev.Index;
            logEvent.UsbDeviceAddress = ev.UsbAddress;
            logEvent.EnvironmentTime = ConvertToDateTime(ev.EnvironmentTime);
            // The native activity counter is in minutes.
            logEvent.DeviceActivityTime = TimeSpan.FromMinutes(ev.DeviceActivityTime);

            logEvent.Label = ev.EventLabel;
            logEvent.Status = ev.Status;
            logEvent.JournalInitTime = ConvertToDateTime(ev.JournalInitTime);
            logEvent.RemoveRecordCount = ev.RemoveRecordCnt;

            return logEvent;
        }

        /// <summary>
        /// Конвертирует поле с типом записи журнала НСД в объект перечисления <see cref="EventTypeEnum"/>.
        /// </summary>
        /// <param name="eventLabel"> Поле с типом записи.</param>
        /// <exception cref="CAPIAdapterExceptionExt">Сигнализирует, что записи журнала не коректны.</exception>
        /// <returns>Тип записи журнала НСД.</returns>
        EventTypeEnum ConvertEventLabelToEventType(Byte[] eventLabel)
        {
            EventTypeEnum result = EventTypeEnum.NONE;

            foreach (var item in m_EventTypes)
            {
                // A label must match a key exactly, including length and the trailing zero, or it
                // falls through to NONE.
                if (item.Key.SequenceEqual(eventLabel))
                {
                    result = item.Value;
                    break;
                }
            }

            // An unrecognised label is treated as a corrupt journal and aborts the whole
            // conversion instead of producing an untyped record.
            if (result == EventTypeEnum.NONE)
            {
                throw new CAPIAdapterExceptionExt(CAPIAdapterExceptionExt.E_EAP_CAPI_BAD_JOURNAL_FORMAT);
            }

            return result;
        }

        /// <summary>
        /// Читает несколько записей журнала. Количество дополняемых записей зависит от реализации метода.
        /// </summary>
        protected override void ReadMoreEvents()
        {
            // Reading resumes one past the Position of the buffer's current element, so a record
            // is never read twice. An empty buffer starts from position 0.
            UInt32 index = 0;
            if (!EventBuffer.Empty)
            {
                index = EventBuffer.GetElement(EventBuffer.Index).Position + 1;
            }

            try
            {
                UInt32 journalCounter;
                // Each call asks for up to 1000 records. The returned journal counter is ignored.
                EventBuffer.AddRange(Journal.Read(index, m_cJournalRecReadSize, out journalCounter));
            }
            catch (Aladdin.CAPI.PKCS11.PKCS11Exception ex)
            {
                // This error code is rethrown only when nothing has been buffered yet. With
                // records already buffered it is swallowed, and so is any other PKCS#11 error, so
                // iteration ends with what was read.
                if (ex.ErrorCode == -2147483592 && EventBuffer.Empty)
                {
                    throw;
                }
            }
        }

        const int m_cJournalRecReadSize = 1000;
    }
}
