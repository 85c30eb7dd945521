using System;
using System.Linq;
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;
using Aladdin.Logging;

namespace Aladdin.CAPI.STB.STB11762
{
    /// <summary>
    /// <para xml:lang="ru">Кодирование параметров по СТБ 1176.2</para>
    /// </summary>
    internal static class Primitives
    {
        /// <summary>
        /// <para xml:lang="ru">Кодировать параметры по СТБ 1176.2</para>
        /// </summary>
        /// 
        /// <param name="U">
        /// <para xml:lang="ru">Значение U</para>
        /// </param>
        /// 
        /// <param name="V">
        /// <para xml:lang="ru">Значение V</para>
        /// </param>
        /// 
        /// <param name="R">
        /// <para xml:lang="ru">Параметр R</para>
        /// </param>
        /// 
        /// <returns>
        /// <para xml:lang="ru">Результат кодирования</para>
        /// </returns>
        [Debug]
        public static byte[] Encode(BigInteger U, BigInteger V, int R)
        {
            // объединить значения U и V
            BigInteger W = (U << R) | V; byte[] result = new byte[(R + 3) / 4];

            // перекодировать в обратном порядке
            byte[] temp = W.ToByteArrayU(); Array.Reverse(temp);

            // скопировать результат
            Array.Copy(temp, 0, result, 0, temp.Length); return result;
        }

        /// <summary>
        /// <para xml:lang="ru">Декодировать параметры по СТБ 1176.2</para>
        /// </summary>
        /// 
        /// <param name="signature">
        /// <para xml:lang="ru">Значение подписи</para>
        /// </param>
        /// 
        /// <param name="R">
        /// <para xml:lang="ru">Параметр R</para>
        /// </param>
        /// 
        /// <param name="U">
        /// <para xml:lang="ru">Выходное значение U</para>
        /// </param>
        /// 
        /// <param name="V">
        /// <para xml:lang="ru">Выходное значение V</para>
        /// </param>
        [Debug]
        public static void Decode(byte[] signature, int R, out BigInteger U, out BigInteger V)
        {
            // перекодировать сигнатуру
            byte[] temp = (byte[])signature.Clone(); Array.Reverse(temp); BigInteger W = new BigInteger(1, temp);

            // выделить U и V
            U = W >> R; V = W - (U << R);
        }
    }
}
