namespace Aladdin.CAPI.SCard.PCSC
{
    /// <summary>
    /// Режим доступа к карте: значения SCARD_SHARE_*.
    /// </summary>
    public enum ReaderMode : uint
    {
        Exclusive = 1,
        Shared    = 2
    }
}
