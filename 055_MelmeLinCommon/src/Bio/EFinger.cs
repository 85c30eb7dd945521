/*
 * Numbers the ten fingers from 0 at the left little finger up through the left thumb (4) and right
 * thumb (5) to 9 at the right little finger, so numeric order differs from declaration order. Each
 * member carries an English Description text.
 */
using System.ComponentModel;

namespace MelmeLin.Common.Bio
{
    /// <summary>
    /// Индекс пальца
    /// </summary>
    [TypeConverter(typeof(Localization.LocalizedEnumConverter))]
    public enum EFinger
    {
        [Description("Right thumb")]
        RightThumb = 5,
        [Description("Right index finger")]
        RightIndexFinger = 6,
        [Description("Right middle finger")]
        RightMiddleFinger = 7,
        [Description("Right ring finger")]
        RightRingFinger = 8,
        [Description("Right little finger")]
        RightLittleFinger = 9,
        [Description("Left thumb")]
        LeftThumb = 4,
        [Description("Left index finger")]
        LeftIndexFinger = 3,
        [Description("Left middle finger")]
        LeftMiddleFinger = 2,
        [Description("Left ring finger")]
        LeftRingFinger = 1,
        [Description("Left little finger")]
        LeftLittleFinger = 0,
    }
}
