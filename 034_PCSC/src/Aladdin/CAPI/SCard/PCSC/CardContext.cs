namespace Aladdin.CAPI.SCard.PCSC
{
    /// <summary>
    /// Контекст PC/SC: PcscNative держит описатель в первых восьми байтах (InitializeContext,
    /// GetHandle, DetachContext, ReleaseContext).
    /// </summary>
    internal struct CardContext
    {
        internal ulong m_hContext;
    }
}
