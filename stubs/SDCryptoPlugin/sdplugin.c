/* Stand-in for a native crypto plug-in (the SD crypto plug-ins MelmeLin.Cryptography loads from
 * its Plugins folder or from HKLM\SOFTWARE\Aladdin\Secret Disk\CryptoPlugins), none of which
 * exists here. It has the plug-in interface's entry and release exports and no crypto engine:
 * initializing it fails, so a host that is pointed at it runs into its own "plug-in init failed"
 * path. Every export has the interface's one form (see PluginInterface.cs in 058). */
#include <stddef.h>

typedef struct { unsigned int cbData; unsigned char *pbData; } SDP_BLOB;

#define SDP_OK 0
#define SDP_E_NO_ENGINE ((int)0x80090006) /* no crypto engine behind this plug-in */

int SDPluginInitialize(void *self, void *arg, const SDP_BLOB *in, SDP_BLOB *out, void **obj)
{
    if (obj) *obj = NULL;
    return SDP_E_NO_ENGINE;
}

int SDRelease(void *self, void *arg, const SDP_BLOB *in, SDP_BLOB *out, void **obj) { return SDP_OK; }

int SDFreeBlob(void *self, void *arg, const SDP_BLOB *in, SDP_BLOB *out, void **obj) { return SDP_OK; }
