namespace Aladdin.ASN1.GOST.NortaVio
{
    using System;
    using Aladdin.ASN1;

    /// <summary>Режим шифрования</summary>
    public enum Mode
    {
        /// <summary>
        /// Numeric values are fixed explicitly, so reordering members does not change them.
        /// </summary>
        OFB = 0,
        CFB = 1,
        CBC = 2
    } ;

    /// <summary>
    /// Values are single bits, so attributes combine with bitwise OR; zero means none.
    /// </summary>
    [Flags]
    public enum PrivateAttributes : long
    {
        /// <summary>Нет признаков</summary>
        pkaNone             = 0,

        /// <summary>Контейнер поддерживает экспорт закрытого ключа</summary>        
        pkaExportable       = 1,

        /// <summary>Ключ защищен паролем</summary>                
        pkaUserProtect      = 2,      
       
        /// <summary>Ключ соответсвует схеме FORVEST или KEYX</summary>        
        pkaExchange         = 4,
       
        pkaEphemeral        = 8,

        pkaNonCachable      = 16
    }
}
