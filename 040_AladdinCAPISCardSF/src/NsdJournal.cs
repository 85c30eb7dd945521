/*
 * Reads and clears the NSD journal of an SF device, using the module and session inherited from
 * BaseJournal. Read fetches native records by record index and converts each one into an
 * EventNsdLog, and GetSize reports the NSD part of the journal sizes.
 */
using System;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.SF
{
    internal class NsdJournal : BaseJournal<EventNsdLog>
    {
        public NsdJournal(String readerName)
        :base(readerName)
        {
        }

        public override void Clear()
        {           
            Module.SF.ClearLog(Session, SfLogTypeEnum.NSD);
        }

        /// <summary>
        /// Each event's Position and Offset are offset + i, a record index, and endOffset
        /// advances by records; e.g. offset 0 with 3 records gives positions 0,1,2 and
        /// endOffset 3.
        /// </summary>
        public override EventNsdLog[] Read(uint offset, uint count, out uint endOffset)
        {
            // This call may return fewer records than requested; endOffset below counts only the
            // records that came back.
            JC_F2_NSD_RECORD[] records = Module.SF.ReadNsdLog(Session, offset, count);

            EventNsdLog[] res = new EventNsdLog[records.Length];

			for (uint i = 0; i < records.Length; ++i)
                res[i] = ConvertRecord(records[i], offset + i);

            endOffset = offset + (UInt32)records.Length;
            return res;
        }

        public override UInt32 GetSize()
        {
            JC_F2_LOG_SIZES sz = GetJournalSizes();
            return sz.ulNSDSize;
        }

        private EventNsdLog ConvertRecord(JC_F2_NSD_RECORD nativeRecord, UInt32 position)
        {
            // EnvironmentId starts as the native integer's bytes in host order and is then
            // reversed, so on a little-endian host it ends up most-significant byte first.
            var dotNetRecord = new EventNsdLog
            {
                EnvironmentId = BitConverter.GetBytes( nativeRecord.ulEnvironmentID)
            };
            Array.Reverse(dotNetRecord.EnvironmentId);
            // Offset here is a record index, not a byte position as in the secure journal events.
            dotNetRecord.Offset = position;
            // Size is the marshalled size of the native record struct.
            dotNetRecord.Size = (UInt32)Marshal.SizeOf(nativeRecord);
            dotNetRecord.Position = position;
            dotNetRecord.Index = nativeRecord.ulIndex;
            dotNetRecord.UsbAddress = nativeRecord.ulUSBAddress;
            dotNetRecord.EnvironmentTime = nativeRecord.ulEnvironmentTime;
            dotNetRecord.DeviceActivityTime = nativeRecord.ulTotalTime;
            dotNetRecord.JournalInitTime = nativeRecord.ulInitLogTime;
            dotNetRecord.Status = nativeRecord.ulEventStatus;
            dotNetRecord.RemoveRecordCnt = nativeRecord.ulDeletedRecordsCount;
            dotNetRecord.EventLabel = nativeRecord.EventLabel;
            return dotNetRecord;
        }
    }
}
