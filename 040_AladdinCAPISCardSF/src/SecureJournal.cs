/*
 * Reads and clears the secure journal in the binary 3.5.3 record format, addressing the log by
 * byte offset. Read pulls raw bytes from the module, hands them to SecureJournalParser_3_5_3 and
 * advances only by the bytes of the whole records parsed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.SF
{
    internal class SecureJournal : BaseJournal<EventSecureLog_3_5_3>
    {
        const UInt32 m_cPageSize = 1000;

        /// <summary>
        /// Конструктор журнала безопасности.
        /// </summary>
        /// <param name="readerName">Имя смарт-карточного ридера, для которого выполняется работа с журналом.</param>
        public SecureJournal(String readerName)
        :base(readerName)
        {   
        }

        public override void Clear()
        {
            Module.SF.ClearLog(Session, SfLogTypeEnum.SECURE);
        }

        public override EventSecureLog_3_5_3[] Read(uint startOffset, uint count, out uint endOffset)
        {
            Byte[] rawData = null;
            endOffset = startOffset;
            var eventLogs = new List<EventSecureLog_3_5_3>();

            while (eventLogs.Count < count)
            {
                // Each request asks for enough bytes for count records from the current byte
                // offset; for example, count 3 with 128-byte records asks for 384 bytes.
                rawData = Module.SF.ReadSecureLog(Session,
                    endOffset,
                    count * (UInt32)Marshal.SizeOf(typeof(SecureJournalParser_3_5_3.NativeSecureLog)));

                // An empty read means the log has no more data, and it ends the loop.
                if (0 == rawData.Length)
                    break;

                // endOffset advances only over whole records, so a trailing partial record is
                // requested again on the next pass.
                var records = SecureJournalParser_3_5_3.Parse(endOffset, rawData, out endOffset);
                eventLogs.AddRange(records);
            }

            // Running out of data before count records is treated as an error, not returned as a
            // short result.
            if (eventLogs.Count < count)
                throw new ParseJournalException(SF.Localization.Message.E_JOURNAL_RECORDS_COUNT);

            return eventLogs.ToArray();
        }

        public override UInt32 GetSize()
        {
            JC_F2_LOG_SIZES sz = GetJournalSizes();
            return sz.ulSecureSize;
        }
    }
}
