/* Stand-in for bsapi.dll, the fingerprint reader SDK, which can't be had here: the exports
 * Aladdin.CAPI.Biometric.Obmelor calls, answering as a machine with no reader attached.
 * Enumeration returns an empty device list; opening a device fails. */
#include <stdlib.h>
#include <string.h>

#define ABS_STATUS_OK 0
#define ABS_STATUS_NO_SUCH_DEVICE (-1)

int ABSInitialize(void) { return ABS_STATUS_OK; }

int ABSTerminate(void) { return ABS_STATUS_OK; }

/* the list starts with a 32-bit device count: none */
int ABSEnumerateDevices(const char *dsn, void **list)
{
    *list = calloc(1, 4);
    return ABS_STATUS_OK;
}

void ABSFree(void *memory) { free(memory); }

int ABSOpen(const char *dsn, unsigned int *connection) { return ABS_STATUS_NO_SUCH_DEVICE; }

int ABSClose(unsigned int connection) { return ABS_STATUS_NO_SUCH_DEVICE; }

int ABSListImageFormats(unsigned int connection, unsigned int *count, void **formats, unsigned int flags)
{
    return ABS_STATUS_NO_SUCH_DEVICE;
}

int ABSCancelOperation(unsigned int connection, unsigned int operation) { return ABS_STATUS_NO_SUCH_DEVICE; }

int ABSGrabImage(unsigned int connection, void *operation, unsigned int purpose, void *format,
                 void **image, void **swipe, void *reserved, unsigned int flags)
{
    return ABS_STATUS_NO_SUCH_DEVICE;
}
