/*
 * Parses the text-format secure journal: ASCII lines ending in LF, each with seven
 * semicolon-separated fields (MAC address, decimal time, host, user, two hex numbers, event code).
 * Data arrives in chunks through ParseNext, which must be called in log order, because a line cut
 * at the end of one chunk is kept and put in front of the next. Each parsed record gets a byte
 * offset counted from the starting offset, and no records are added once the maximum count is
 * reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Aladdin.CAPI.SCard.SF
{
    internal class SecureJournalParser_1_0_3
    {        
        /// <summary>
        /// Byte offset of the next record; it grows by each record's size, including its LF.
        /// </summary>
        private UInt32 m_LastRecordOffcet;       

        public List<EventSecureLog> Records { get; private set; }
        public bool LastRecordPartial { get; private set; }
        private readonly UInt32 m_MaxRecordCnt;

        /// <summary>
        /// Tail of the previous chunk that had no closing LF; it is null when the last chunk ended
        /// on a line boundary.
        /// </summary>
        private String m_PartialRecord = null;
        

        /// <summary>
        /// Maps the three-letter event codes in the last field to enum values; any other code is a
        /// format error.
        /// </summary>
        private static Dictionary<String, SecureLogEventTypeEnum> m_EventNames = new Dictionary<String, SecureLogEventTypeEnum>()
        {
            {"LMA", SecureLogEventTypeEnum.LMA},
            {"LMO", SecureLogEventTypeEnum.LMO},
            {"LMS", SecureLogEventTypeEnum.LMS},
            {"LIU", SecureLogEventTypeEnum.LIU},
            {"LUU", SecureLogEventTypeEnum.LUU},
            {"LIA", SecureLogEventTypeEnum.LIA},
            {"LUA", SecureLogEventTypeEnum.LUA},
            {"RDJ", SecureLogEventTypeEnum.RDJ},
            {"DKM", SecureLogEventTypeEnum.DKM},
            {"AKM", SecureLogEventTypeEnum.AKM},
            {"CPN", SecureLogEventTypeEnum.CPN},
            {"CLI", SecureLogEventTypeEnum.CLI},
            {"AUU", SecureLogEventTypeEnum.AUU},
            {"LUM", SecureLogEventTypeEnum.LUM},
            {"UPN", SecureLogEventTypeEnum.UPN},
            {"ERS", SecureLogEventTypeEnum.ERS},
            {"ITC", SecureLogEventTypeEnum.ITC}
        };

        const Int32 m_cRecordFieldCnt = 7;
        const Int32 m_cMacStrLen = 17;
        const Int32 m_cMacPartsCnt = 6;
        const Int32 m_cMacPartStrLen = 2;

        public SecureJournalParser_1_0_3(UInt32 lastRecordOffcet, UInt32 maxRecordCnt)
        {
            m_LastRecordOffcet = lastRecordOffcet;
            m_MaxRecordCnt = maxRecordCnt;

            Records = new List<EventSecureLog>();
            LastRecordPartial = false;
        }

        public void ParseNext(Byte[] data)
        {
            // Reset on each call, so it describes only the latest chunk.
            LastRecordPartial = false;

            // ASCII decoding gives one char per byte, so the string lengths used below equal byte
            // counts.
            String text =  Encoding.ASCII.GetString(data);

            if (null != m_PartialRecord)
            {
                m_PartialRecord += text;
                text = m_PartialRecord;
                m_PartialRecord = null;
            }

            String[] lines = text.Split('\n');
            // data must be non-empty, because its last byte is read here. Without a final LF the
            // last piece is incomplete, so it is stored and left out; for example, "r1\nr2" parses
            // r1 and keeps "r2".
            if (data[data.Length - 1] != '\n')
            {
                LastRecordPartial = true;
                m_PartialRecord = lines[lines.Length - 1];
                lines = lines.Take(lines.Length - 1).ToArray();
            }
            else
            {
                // A chunk ending on LF leaves an empty last piece after Split, which is dropped.
                if (lines[lines.Length - 1].Length == 0)
                    lines = lines.Take(lines.Length - 1).ToArray();                
            }

            if (lines.Length == 0)
                return;

            ParseRecordArray(lines);  
        }

        private void ParseRecordArray(String[] recordArr)
        {
            foreach(String record in recordArr)
            {                
                // Once the limit is reached, the remaining lines of this chunk and of later chunks
                // are discarded.
                if( Records.Count ==  m_MaxRecordCnt)
                    break;

                Records.Add(ParseRecord(record));
            }
        }

        private EventSecureLog ParseRecord(String record)
        {   
            var rec = new EventSecureLog();
            var fieldArr = record.Split(';');
            // A wrong field count raises ParseJournalException; bad numbers in the numeric fields
            // raise Convert's own exceptions instead.
            if (fieldArr.Length != m_cRecordFieldCnt)
                throw new ParseJournalException(SF.Localization.Message.E_BAD_FILE_RECORD_FORMAT);

            rec.EnvironmentId = ParseMac(fieldArr[0]);
            rec.Time = Convert.ToUInt32(fieldArr[1], 10);
            rec.HostName = fieldArr[2];
            rec.UserName = fieldArr[3];
            rec.EventData = Convert.ToUInt32(fieldArr[4], 16);
            rec.EventAdditionData = Convert.ToUInt32(fieldArr[5], 16);
            rec.EventType = ParseEventType(fieldArr[6]);
            // +1 is EOL LF symbol
            rec.Size = (UInt32)(record.Length + 1);
            // Worked example: a 34-character line starting at offset 0 gets Size 35 and moves the
            // next offset to 35.
            rec.Offset = m_LastRecordOffcet;
            m_LastRecordOffcet += rec.Size;
            return rec;
        }

        private SecureLogEventTypeEnum ParseEventType(String eventTypeStr)
        {
            if (!m_EventNames.ContainsKey( eventTypeStr))
                throw new ParseJournalException(SF.Localization.Message.E_BAD_FILE_RECORD_FORMAT);

            return m_EventNames[ eventTypeStr];
        }

        private UInt32 ParseTime(String time)
        {
            return Convert.ToUInt32(time, 10);
        }

        /// <summary>
        /// Accepts only the "xx:xx:xx:xx:xx:xx" form: 17 characters split into six parts of two hex
        /// digits each, giving six bytes in written order.
        /// </summary>
        private Byte[] ParseMac(String mac)
        {
            if (mac.Length != m_cMacStrLen)
                throw new ParseJournalException(SF.Localization.Message.E_BAD_FILE_RECORD_FORMAT);

            var byteArrStr = mac.Split(':');
            if (byteArrStr.Length != m_cMacPartsCnt)
                throw new ParseJournalException(SF.Localization.Message.E_BAD_FILE_RECORD_FORMAT);

            Byte[] result = new Byte[6];

            for (int i = 0; i < result.Length; ++i)
            {
                if (byteArrStr[i].Length != m_cMacPartStrLen)
                    throw new ParseJournalException(SF.Localization.Message.E_BAD_FILE_RECORD_FORMAT);

                result[i] = Convert.ToByte(byteArrStr[i], 16);
            }

            return result;
        }
    }
}
