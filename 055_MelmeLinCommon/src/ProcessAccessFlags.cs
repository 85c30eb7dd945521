/*
 * Process access rights as combinable bit flags.
 */
using System;

namespace MelmeLin.Common
{
    [Flags]
    public enum ProcessAccessFlags
    {
        /// <summary>
        /// All covers every other bit listed here, so OR-ing it with them changes nothing.
        /// </summary>
        All = 0x001F0FFF,
        Terminate = 0x00000001,
        CreateThread = 0x00000002,
        VMOperation = 0x00000008,
        VMRead = 0x00000010,
        VMWrite = 0x00000020,
        DupHandle = 0x00000040,
        SetInformation = 0x00000200,
        QueryInformation = 0x00000400,
        Synchronize = 0x00100000,
    }
}
