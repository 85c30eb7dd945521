namespace Aladdin.CAPI.SCard.SF
{
    // Включение журналов JaCarta Flash2 (JC_F2_LOGGING_INFO.Enabled)
    internal enum JcLogEnabled : uint
    {
        Disabled = 0,
        Enabled = 1
    }

    // Уровни максимального размера журнала (JC_F2_LOG_SETTINGS.MaxSize)
    internal enum JcLogMaxSize : uint
    {
        Min = 0,
        Medium = 1,
        NotMax = 2,
        Max = 3
    }
}
