/* Stand-in for the Windows process calls of kernel32.dll, which does not exist here: exactly the
 * functions MelmeLin.Common (055) Helpers imports and the tray client (052) calls at its end, answering
 * as Windows does for a process id it holds no process object for. OpenProcess fails with
 * ERROR_INVALID_PARAMETER, so no handle ever exists, and TerminateProcess fails as on an invalid
 * handle. No process is opened or ended. The error code is left in errno, which Mono reads for
 * Marshal.GetLastWin32Error on SetLastError imports. */
#include <errno.h>
#include <stdint.h>

#define ERROR_INVALID_HANDLE    6
#define ERROR_INVALID_PARAMETER 87

void *OpenProcess(uint32_t desiredAccess, int inheritHandle, uint32_t processId)
{
    errno = ERROR_INVALID_PARAMETER;
    return 0;
}

int TerminateProcess(void *process, uint32_t exitCode)
{
    errno = ERROR_INVALID_HANDLE;
    return 0;
}
