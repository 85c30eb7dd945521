using System;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    /// <summary>
    /// Политика к PIN-коду.
    /// </summary>
    public class PinPolicy
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PinPolicy"/>.
        /// </summary>
        /// <param name="policy">Байт, хранящий политику.</param>
        public PinPolicy(byte policy)
        {
            // Bits 0 to 4 are flags. Bits 5 to 7 hold the minimum length.
            RequestUpperCaseLetters = ((policy & 0x01) > 0);

            RequestLowerCaseLetters = ((policy & 0x02) > 0);

            RequestDigits = ((policy & 0x04) > 0);

            RequestSpecialChars = ((policy & 0x08) > 0);

            ChangePinAfterFirstUse = ((policy & 0x10) > 0);

            // The top three bits give the minimum length, so the range is 0 to 7. For example,
            // 0xA5 gives 0xA0 >> 5 = 5, with the uppercase and digits flags set.
            MinPinLength = (byte)((byte)(policy & 0xE0) >> 5);
        }

        /// <summary>
        /// Обязательное наличие заглавных букв.
        /// </summary>
        public Boolean RequestUpperCaseLetters { get; private set; }

        /// <summary>
        /// Обязательное наличие строчных букв.
        /// </summary>
        public Boolean RequestLowerCaseLetters { get; private set; }

        /// <summary>
        /// Обязательное наличие цифр.
        /// </summary>
        public Boolean RequestDigits { get; private set; }

        /// <summary>
        /// Обязательное наличие специальных символов.
        /// </summary>
        public Boolean RequestSpecialChars { get; private set; }

        /// <summary>
        /// Требовать смены PIN-кода после первого использования ключа.
        /// </summary>
        public Boolean ChangePinAfterFirstUse { get; private set; }

        /// <summary>
        /// Минимальная длина PIN-кода.
        /// </summary>
        public Byte MinPinLength { get; private set; }
    }
}
