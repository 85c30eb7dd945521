/*
 * Declares P/Invoke bindings to the native bsapi.dll biometric sensor library, together with the
 * enums, structures and callback delegate its calls exchange, plus two managed helpers. Native
 * calls return an int status, and CheckBS_RV turns that status into exceptions: zero passes, the
 * timeout code raises BioTimeoutCaptureException, and every other code raises BioExcepton. ABSOpen
 * returns a uint connection handle through a ref parameter. That is the same type the property,
 * format-list, cancel and grab calls take as their first argument. The byte-packed BITMAP
 * structures and WriteBinary let marshaled headers be streamed to a file byte for byte.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Aladdin.CAPI.Biometric.Obmelor.BSAPI
{
    public class DLL
    {
        /// <summary>
        /// Zero is the only status CheckBS_RV accepts as success.
        /// </summary>
        public const Int32 ABS_STATUS_OK = 0;
        /// <summary>
        /// CheckBS_RV gives this status no special handling, so passing it there throws BioExcepton
        /// like any other failure.
        /// </summary>
        public const Int32 ABS_STATUS_ALREADY_INITIALIZED = (unchecked((int)0xFFFFEC75));
        /// <summary>
        /// This is the one failure status that CheckBS_RV maps to BioTimeoutCaptureException rather
        /// than BioExcepton.
        /// </summary>
        public const Int32 ABS_STATUS_TIMEOUT = (unchecked((int)0xFFFFEC6F));

        /// <summary>
        /// Native code calls back through this signature, passing the operation by ref. A delegate
        /// stored in ABS_OPERATION.Callback must stay referenced from managed code for as long as
        /// native code may invoke it, or the garbage collector may reclaim it.
        /// </summary>
        public delegate void ABS_CALLBACK(
            ref ABS_OPERATION pAbsOperation,
            ABSMsg dwMsgID,
            System.IntPtr pMsgData);

        //
        //	Main functions
        //
        /// Return Type: Int32
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSInitialize")]
        public static extern int ABSInitialize();


        /// Return Type: Int32
        ///dwFlags: ABSInitFlags->Int32
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSInitializeEx")]
        public static extern int ABSInitializeEx([MarshalAsAttribute(UnmanagedType.U4)] ABSInitFlags dwFlags);


        /// Return Type: Int32
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSTerminate")]
        public static extern int ABSTerminate();


        /// Return Type: Int32
        ///pszEnumDsn: LPCSTR->CHAR*
        ///pDeviceList: void**
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSEnumerateDevices")]
        public static extern int ABSEnumerateDevices(
            [InAttribute()][MarshalAsAttribute(UnmanagedType.LPStr)] System.String pszEnumDsn,
            ref System.IntPtr pDeviceList);


        /// Return Type: void
        ///pMemory: void*
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSFree")]
        public static extern void ABSFree(
            [InAttribute()] System.IntPtr pMemory);


        /// Return Type: Int32
        ///pszEnumDsn: LPCSTR->CHAR*
        ///phConnection: uint*
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSOpen")]
        public static extern int ABSOpen(
            [InAttribute()][MarshalAsAttribute(UnmanagedType.LPStr)] System.String pszEnumDsn,
            ref uint phConnection);


        /// Return Type: Int32
        ///phConnection: unsigned int
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSClose")]
        public static extern int ABSClose(uint phConnection);


        /// Return Type: Int32
        ///hConnection: unsigned int
        ///dwPropertyId: ABSDevProp->unsigned int
        ///pPropertyData: void**
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSGetDeviceProperty")]
        public static extern int ABSGetDeviceProperty(
            uint hConnection,
            [MarshalAsAttribute(UnmanagedType.U4)] ABSDevProp dwPropertyId,
            ref System.IntPtr pPropertyData);


        /// Return Type: Int32
        ///hConnection: unsigned int
        ///dwCount: uint*
        ///pImageFormatList: void**
        ///dwFlags: unsigned int
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSListImageFormats")]
        public static extern int ABSListImageFormats(
            uint hConnection,
            ref uint dwCount,
            ref System.IntPtr pImageFormatList,
            uint dwFlags);


        /// Return Type: Int32
        ///hConnection: unsigned int
        ///dwOperationID: unsigned int
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSCancelOperation")]
        public static extern int ABSCancelOperation(
            uint hConnection,
            uint dwOperationID);


        /// Return Type: Int32
        ///hConnection: unsigned int
        ///pOperation: ABS_OPERATION*
        ///dwPurpose: ABSPurpose->unsigned int
        ///pImageFormat: ABS_IMAGE_FORMAT*
        ///pImage: void**
        ///pSwipeInfo: void**
        ///pReserved: void*
        ///dwFlags: unsigned int
        [DllImportAttribute("bsapi.dll", EntryPoint = "ABSGrabImage")]
        public static extern int ABSGrabImage(
            uint hConnection,
            ref ABS_OPERATION pOperation,
            [MarshalAsAttribute(UnmanagedType.U4)] ABSPurpose dwPurpose,
            ref ABS_IMAGE_FORMAT pImageFormat,
            ref System.IntPtr pImage,
            ref System.IntPtr pSwipeInfo,
            IntPtr pReserved,
            uint dwFlags);

        /// <summary>
        /// These are the property identifiers for ABSGetDeviceProperty, marshaled as a 32-bit
        /// unsigned value. The numbering has gaps, so the values must match the native list exactly
        /// and must not be renumbered.
        /// </summary>
        public enum ABSDevProp
        {

            ABS_DEVPROP_DEVICE_VERSION = 0,

            ABS_DEVPROP_DEVICE_ID = 1,

            ABS_DEVPROP_FIRMWARE_VARIANT = 2,

            ABS_DEVPROP_SENSOR_TYPE = 4,

            ABS_DEVPROP_FUNCTIONALITY = 8,

            ABS_DEVPROP_DSN_STRING = 11,

            ABS_DEVPROP_GUID = 12,
        }

        /// <summary>
        /// These are combinable flags for ABSInitializeEx, passed as U4. Each member is a distinct
        /// power of two, so they can be ORed together.
        /// </summary>
        [Flags()]
        public enum ABSInitFlags
        {

            ABS_INIT_FLAG_NT_SERVICE = 1,

            ABS_INIT_FLAG_FORCE_LOCAL_SENSOR = 2,

            ABS_INIT_FLAG_FORCE_REMOTE_SENSOR = 4,
        }

        /// <summary>
        /// These are the message identifiers delivered to ABS_CALLBACK as dwMsgID, with values
        /// fixed by the native side. ABS_MSG_IDLE is zero, which is also what default(ABSMsg)
        /// yields.
        /// </summary>
        public enum ABSMsg
        {

            ABS_MSG_PROCESS_BEGIN = 285212672,

            ABS_MSG_PROCESS_END = 301989888,

            ABS_MSG_PROCESS_SUSPEND = 318767104,

            ABS_MSG_PROCESS_RESUME = 335544320,

            ABS_MSG_PROCESS_PROGRESS = 352321536,

            ABS_MSG_PROCESS_SUCCESS = 369098752,

            ABS_MSG_PROCESS_FAILURE = 385875968,

            ABS_MSG_PROMPT_SCAN = 553648128,

            ABS_MSG_PROMPT_TOUCH = 570425344,

            ABS_MSG_PROMPT_KEEP = 587202560,

            ABS_MSG_PROMPT_LIFT = 603979776,

            ABS_MSG_PROMPT_CLEAN = 620756992,

            ABS_MSG_QUALITY = 805306368,

            ABS_MSG_QUALITY_CENTER_HARDER = 822083584,

            ABS_MSG_QUALITY_CENTER = 823132160,

            ABS_MSG_QUALITY_TOO_LEFT = 823197696,

            ABS_MSG_QUALITY_TOO_RIGHT = 823263232,

            ABS_MSG_QUALITY_TOO_HIGH = 823328768,

            ABS_MSG_QUALITY_TOO_LOW = 823394304,

            ABS_MSG_QUALITY_HARDER = 824180736,

            ABS_MSG_QUALITY_TOO_LIGHT = 824246272,

            ABS_MSG_QUALITY_TOO_DRY = 824311808,

            ABS_MSG_QUALITY_TOO_SMALL = 824377344,

            ABS_MSG_QUALITY_TOO_SHORT = 838860800,

            ABS_MSG_QUALITY_TOO_FAST = 855638016,

            ABS_MSG_QUALITY_TOO_SKEWED = 872415232,

            ABS_MSG_QUALITY_TOO_DARK = 889192448,

            ABS_MSG_QUALITY_BACKWARD = 905969664,

            ABS_MSG_QUALITY_JOINT = 922746880,

            ABS_MSG_NAVIGATE_CHANGE = 1090519040,

            ABS_MSG_NAVIGATE_CLICK = 1107296256,

            ABS_MSG_DLG_SHOW = 1358954496,

            ABS_MSG_DLG_HIDE = 1375731712,

            ABS_MSG_IDLE = 0,
        }

        /// <summary>
        /// This is the purpose argument for ABSGrabImage, sent as a 32-bit unsigned value.
        /// </summary>
        public enum ABSPurpose
        {

            ABS_PURPOSE_UNDEFINED = 0,

            ABS_PURPOSE_VERIFY = 1,

            ABS_PURPOSE_ENROLL = 3,
        }

        /// <summary>
        /// These flags appear in ABS_SWIPE_INFO.Flags, and several can be set at once. Test them
        /// with bitwise AND or HasFlag rather than equality.
        /// </summary>
        [Flags()]
        public enum ABSSwipeFlags
        {

            ABS_SWIPE_FLAG_TOO_FAST = 1,

            ABS_SWIPE_FLAG_TOO_SKEWED = 2,

            ABS_SWIPE_FLAG_BACKWARDS_MOVEMENT = 4,

            ABS_SWIPE_FLAG_JOINT_DETECTED = 8,

            ABS_SWIPE_FLAG_TOO_SHORT = 16,
        }

        /// <summary>
        /// This struct has no StructLayout attribute, so the C# default of sequential layout with
        /// ANSI characters applies: 260 string bytes plus 256 reserved bytes give a 516-byte item.
        /// When this struct is marshaled to native memory, reserved must hold at least 256 bytes.
        /// </summary>
        public struct ABS_DEVICE_LIST_ITEM
        {

            /// <summary>
            /// SizeConst counts characters, and under ANSI each one is a single byte. A longer
            /// string is truncated so the terminating null still fits.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string DsnSubString;

            [MarshalAsAttribute(
                UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] reserved;
        }

        /// <summary>
        /// Holds the requested scan and image resolutions and bit depths, passed by ref to
        /// ABSGrabImage. Under default packing the four ushorts and two bytes occupy 10 bytes with
        /// no padding.
        /// </summary>
        public struct ABS_IMAGE_FORMAT
        {

            public ushort ScanResolutionH;

            public ushort ScanResolutionV;

            public ushort ImageResolutionH;

            public ushort ImageResolutionV;

            public byte ScanBitsPerPixel;

            public byte ImageBitsPerPixel;
        }

        /// <summary>
        /// The five 32-bit unsigned fields lie in sequence, making 20 bytes.
        /// </summary>
        public struct ABS_IMAGE_HEADER
        {

            public uint Width;

            public uint Height;

            public uint ColorCount;

            public uint HorizontalDPI;

            public uint VerticalDPI;
        }

        /// <summary>
        /// ABSGrabImage receives this by ref, and ABS_CALLBACK receives it back by ref. In a 64-bit
        /// process OperationID is followed by 4 padding bytes before the 8-byte Context, giving
        /// 4+4+8+8+4+4 = 32 bytes. In a 32-bit process it is 4+4+4+4+4 = 20.
        /// </summary>
        public struct ABS_OPERATION
        {

            public uint OperationID;

            public System.IntPtr Context;

            /// ABS_CALLBACK
            public ABS_CALLBACK Callback;

            public int Timeout;

            /// ABS_OperationFlags
            [MarshalAsAttribute(UnmanagedType.U4)]
            public ABS_OperationFlags Flags;
        }

        /// <summary>
        /// The two values are distinct bits, so they can be combined with bitwise OR even though
        /// the enum lacks the Flags attribute.
        /// </summary>
        public enum ABS_OperationFlags
        {

            ABS_OPERATION_FLAG_LL_CALLBACK = 1,

            ABS_OPERATION_FLAG_USE_IDLE = 2,
        }

        /// <summary>
        /// Under default alignment the fields pack as 4+2+1+1+4+4+4 = 20 bytes with no padding.
        /// Flags is marshaled as U4 so that it matches the uint-sized fields around it.
        /// </summary>
        public struct ABS_SWIPE_INFO
        {

            public uint Version;

            public ushort Height;

            public byte ReconstructionScore;

            public byte ImageScore;

            public uint MsgID;

            /// ABSSwipeFlags
            [MarshalAsAttribute(UnmanagedType.U4)]
            public ABSSwipeFlags Flags;

            public uint BackgroundColor;
        }

        /// <summary>
        /// Pack = 1 keeps the 14-byte BMP file header layout. Default packing would insert 2
        /// padding bytes after bfType, making the header 16 bytes and shifting every later field in
        /// a written file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPFILEHEADER
        {
            public UInt16 bfType;
            public UInt32 bfSize;
            public UInt16 bfReserved1;
            public UInt16 bfReserved2;
            /// <summary>
            /// In the BMP format this is the byte offset from the start of the file to the pixel
            /// data.
            /// </summary>
            public UInt32 bfOffBits;
        };

        /// <summary>
        /// This header is 40 bytes. Every field here is already naturally aligned, so Pack = 1 adds
        /// no change but states the intended layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFOHEADER
        {
            public UInt32 biSize;
            public Int32 biWidth;
            /// <summary>
            /// In the BMP format a positive height means rows are stored bottom-up, and a negative
            /// height means top-down.
            /// </summary>
            public Int32 biHeight;
            public UInt16 biPlanes;
            public UInt16 biBitCount;
            public UInt32 biCompression;
            public UInt32 biSizeImage;
            public Int32 biXPelsPerMeter;
            public Int32 biYPelsPerMeter;
            public UInt32 biClrUsed;
            public UInt32 biClrImportant;
        }

        /// <summary>
        /// This is one 4-byte palette entry, stored as blue, green, red, reserved in that order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        /// <summary>
        /// Serializes the unmanaged form of a struct into the stream. The buffer is sized by
        /// Marshal.SizeOf of the runtime type, pinned so StructureToPtr can write into it, then
        /// written whole. That is 14 bytes for a BITMAPFILEHEADER, 40 for a BITMAPINFOHEADER and 4
        /// for an RGBQUAD. A null o throws at GetType, and a type without a marshalable layout
        /// makes SizeOf throw.
        /// </summary>
        public static void WriteBinary(Stream stream, Object o)
        {
            Type type = o.GetType();

            byte[] b = new byte[Marshal.SizeOf(type)];
            // Pinning stops the garbage collector from moving the array while its raw address is
            // handed to StructureToPtr.
            GCHandle h = GCHandle.Alloc(b, GCHandleType.Pinned);

            Marshal.StructureToPtr(o, h.AddrOfPinnedObject(), true);

            stream.Write(b, 0, b.Length);

            // Releases the pin once the bytes have been written, so the array can be moved or
            // collected again.
            h.Free();
        }

        /// <summary>
        /// Converts a native status into control flow. It returns on ABS_STATUS_OK, throws
        /// BioTimeoutCaptureException for ABS_STATUS_TIMEOUT, and throws BioExcepton for any other
        /// value. Neither exception carries the status code or a message, so callers can only tell
        /// a timeout apart from other failures.
        /// </summary>
        public static void CheckBS_RV(int statusBS)
        {
            if (statusBS == ABS_STATUS_OK) return;

            if (ABS_STATUS_TIMEOUT == statusBS)
            {
                throw new BioTimeoutCaptureException(null);
            }

            throw new BioExcepton(null);
        }
    }
}
