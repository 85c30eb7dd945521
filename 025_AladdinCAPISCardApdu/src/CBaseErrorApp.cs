/*
 * Turns the last two status bytes of a card response into a 16-bit status word and maps that word
 * to a CApduException category. ExtractErrorCode pulls the word out, and ThrowError classifies it
 * through a chain of range checks, returning quietly only on success codes.
 */
using System;

namespace Aladdin.CAPI.SCard.Apdu
{
// Базовый класс приложения - реализация.

// Базовый класс приложения.

public class CBaseErrorApp : CApduCommon, IApduError
{
    // Получить код ошибки из ответа карты.

    public virtual ushort ExtractErrorCode(byte[] apdu_response)
    {
        // A response shorter than two bytes makes an index negative and throws
        // IndexOutOfRangeException before any mapping happens.
        return BytesToUInt16(apdu_response[apdu_response.Length - 2], apdu_response[apdu_response.Length - 1]);
    }

    // Сформировать исключение по коду ошибки.

    public virtual void ThrowError(ushort error)
    {
        // BitConverter uses machine byte order; on a little-endian host index 1 holds the high
        // byte, e.g. 0x9000 gives {0x00, 0x90}, so sw1 is 0x90.
        byte sw1 = BitConverter.GetBytes(error)[1];
        // получить код ошибки
        CApduConstants.TApduErrorCodes ex = CApduConstants.TApduErrorCodes.UNKNOWN;
        // успешное выполнение команды
        if (sw1 == 0x90 || sw1 == 0x61)
        {
            // Any low byte counts as success here, e.g. 0x6110. No later range starts below
            // 0x6200, so this result is never overwritten.
            ex = CApduConstants.TApduErrorCodes.SW_OK;
        }
        // сообщения выдаваемые при различных "предупредительных ситуациях" (ошибки - пояснения от производителя отсутствуют, что затрудняет анализ)
        if (error >= 0x6200 && error <= 0x6280)
        {
            ex = CApduConstants.TApduErrorCodes.SW_CARD_WARNING;
        }
        if (error == 0x6284)
        {
            ex = CApduConstants.TApduErrorCodes.SW_DATA_DAMAGED;
        }
        if (error == 0x6285)
        {
            ex = CApduConstants.TApduErrorCodes.SW_FILE_STATE;
        }
        if (error >= 0x6287 && error <= 0x62FF)
        {
            ex = CApduConstants.TApduErrorCodes.SW_CARD_WARNING;
        }
        // сообщения о неуспешной проверке
        if ((error >= 0x6300 && error <= 0x6380) ||
           (error >= 0x6382 && error <= 0x63BF) ||
           (error >= 0x63C0 && error <= 0x63CF) ||
           (error >= 0x63D0 && error <= 0x63FF)) {
            // Together these ranges cover 0x6300–0x63FF except 0x6381, which is handled separately
            // below.
            ex = CApduConstants.TApduErrorCodes.SW_WRONG_PIN;
        }
        if (error == 0x6381)
        {
            ex = CApduConstants.TApduErrorCodes.SW_FILE_WRITE;
        }
        // сообщения об ошибках при выполнении (ошибки - пояснения от производителя отсутствуют, что затрудняет анализ)
        if ((error >= 0x6400 && error <= 0x64FF) ||
            (error >= 0x6500 && error <= 0x65FF) ||
            (error == 0x6a84)) {
            ex = CApduConstants.TApduErrorCodes.SW_CARD_ERROR;
        }
        if ((error >= 0x6600 && error <= 0x66FF) ||
            (error >= 0x6900 && error <= 0x6980) ||
            (error == 0x6982) ||
            (error == 0x6984) ||
            (error == 0x6985) ||
            (error == 0x6987) ||
            (error == 0x6988) ||
            (error >= 0x6989 && error <= 0x69FF)) {
            ex = CApduConstants.TApduErrorCodes.SW_NOT_ALLOWED;
        }
        if ((error >= 0x6700 && error <= 0x67FF) ||
            (error >= 0x6800 && error <= 0x68FF) ||
            (error >= 0x6a00 && error <= 0x6a80) ||
            (error == 0x6a81) ||
            (error == 0x6a85) ||
            (error == 0x6a86) ||
            (error == 0x6a87) ||
            (error >= 0x6a8b && error <= 0x6aff) ||
            (error >= 0x6c00 && error <= 0x6cff) ||
            (error >= 0x6d00 && error <= 0x6dff) ||
            (error >= 0x6e00 && error <= 0x6eff)) {
            // Each check is an independent if, so a later match overwrites an earlier one: 0x6a80
            // falls in 0x6a00–0x6a80 here, then becomes SW_WRONG_DATA below.
            ex = CApduConstants.TApduErrorCodes.SW_PARAMETERS;
        }
        // 0x6981 is left out of the SW_NOT_ALLOWED list above, so it is set only here.
        if (error == 0x6981)
            ex = CApduConstants.TApduErrorCodes.SW_FILE_STATE;
        if ((error == 0x6986) ||
            (error == 0x6a83) || 
            (error == 0x6a88)) {
            ex = CApduConstants.TApduErrorCodes.SW_NOT_FOUND;
        }
        if (error == 0x6a80)
        {
            ex = CApduConstants.TApduErrorCodes.SW_WRONG_DATA;
        }
        if (error == 0x6a8a)
        {
            ex = CApduConstants.TApduErrorCodes.SW_FOUND;
        }
        // сообщения об ошибках при выполнении (ошибки - пояснения от производителя отсутствуют, что затрудняет анализ)
        if ((error >= 0x6f00 && error <= 0x6fff)) {
            ex = CApduConstants.TApduErrorCodes.SW_TECH;
        }

        // A word that matches no branch, such as 0x6Bxx, keeps UNKNOWN and is thrown like any
        // other failure.
        if (ex != CApduConstants.TApduErrorCodes.SW_OK)
            throw new CApduException(ex);
    }
}
}
