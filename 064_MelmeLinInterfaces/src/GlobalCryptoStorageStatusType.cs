/*
 * Two storage states numbered from 1, so a zero default matches neither.
 */
namespace MelmeLin.Interfaces
{
    public enum GlobalCryptoStorageStatusType
    {
        Unmounted = 1,
        Mounted = 2,

    }

}
