/*
 * Decodes the binary secure journal format, in which each record is a packed fixed-size struct.
 * Parse pins the byte buffer, copies out as many whole structs as fit and turns each one into an
 * EventSecureLog_3_5_3 whose Offset is its byte position in the log.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.SCard.SF
{
    public class SecureJournalParser_3_5_3
    {
        /// <summary>
        /// With Pack = 1 and the default ANSI character set the layout has no padding:
        /// 2+6+4+30+50+4+4+4+24 gives 128 bytes per record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NativeSecureLog
        {
            public Int16 LogicalPosition;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.U1)]
            public Byte[] MAC;
            public UInt32 Time;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public String HostName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
            public String UserName;
            public UInt32 EventData;
            public UInt32 AdditionalEventData;
            public UInt32 EventCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24, ArraySubType = UnmanagedType.U1)]
            public Byte[] Reserved;
        }

        public static EventSecureLog_3_5_3[] Parse(UInt32 startOffset, Byte[] data, out UInt32 endOffset)
        {
            GCHandle dataHandle = default(GCHandle);
            NativeSecureLog str = default(NativeSecureLog);
            var strLen = (UInt32)Marshal.SizeOf(typeof(NativeSecureLog));
            var eventLogs = new List<EventSecureLog_3_5_3>();

            try
            {
                // Pinning stops the array from moving while raw pointers into it are read; the
                // finally block releases the pin even if marshalling throws.
                dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
                var dataPtr = dataHandle.AddrOfPinnedObject();

                UInt32 offset = 0;
                // Leftover bytes shorter than one record are ignored and not counted in endOffset;
                // for example, 300 bytes yield two records and an endOffset of startOffset+256.
                while (data.Length - offset >= strLen)
                {
                    var recordPtr = IntPtr.Add(dataPtr, (Int32)offset);
                    str = (NativeSecureLog)Marshal.PtrToStructure(recordPtr, typeof(NativeSecureLog));

                    var record = new EventSecureLog_3_5_3();
                    record.Offset = startOffset + offset;
                    record.Size = (UInt32)Marshal.SizeOf(str);
                    record.Position = str.LogicalPosition;
                    record.EnvironmentId = str.MAC;
                    record.Time = str.Time;
                    record.HostName = str.HostName;
                    record.UserName = str.UserName;
                    record.EventData = str.EventData;
                    record.EventAdditionData = str.AdditionalEventData;
                    // The numeric code is cast directly, so a code with no named enum member still
                    // produces a value.
                    record.EventType = (SecureLogEventTypeEnum)str.EventCode;

                    eventLogs.Add(record);

                    offset += strLen;
                }

                endOffset = startOffset + offset;
                return eventLogs.ToArray();
            }
            finally
            {
                if (dataHandle.IsAllocated)
                    dataHandle.Free();
            }
        }
    }
}
