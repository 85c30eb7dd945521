/*
 * Translates between the library's generic enums and the PreciseBiometrics BMFH enums. Three
 * static Convert overloads are chosen by argument type. Each is a stateless switch that throws
 * InvalidCastException for any value it has no case for.
 */
using PreciseBiometrics.BMFH;
using System;

namespace Aladdin.CAPI.Biometric.Obmelor
{
    internal class EnumsConverter
    {
        /// <summary>
        /// Convert from generic to union (bio) far level
        /// </summary>
        public static BM_FarLevel Convert(enumFarLevel farlevel)
        {
            switch (farlevel)
            {
                // A higher generic level maps to a smaller BMFH number, one step per tenfold
                // increase. For example, Far1000 gives BM_FAR_5000 and Far100000 gives BM_FAR_50.
                case enumFarLevel.Far100:
                    return BM_FarLevel.BM_FAR_50000;
                case enumFarLevel.Far1000:
                    return BM_FarLevel.BM_FAR_5000;
                case enumFarLevel.Far10000:
                    return BM_FarLevel.BM_FAR_500;
                case enumFarLevel.Far100000:
                    return BM_FarLevel.BM_FAR_50;
                case enumFarLevel.Far1000000:
                    return BM_FarLevel.BM_FAR_5;
                default:
                    throw new InvalidCastException();
            }
        }


        /// <summary>
        /// Convert from union (bio) image format to generic
        /// </summary>
        public static enumImageCondition Convert(BM_ImageCondition condition)
        {
            switch (condition)
            {
                // The mapping is many-to-one and cannot be reversed. Partial sensor cover and
                // quantity error both become TooSmall, and bad and not-usable both become
                // BadFinger.
                case BM_ImageCondition.BM_IMAGE_3_4_SENSORCOVER:
                    return enumImageCondition.TooSmall;
                case BM_ImageCondition.BM_IMAGE_CONDITION_BAD:
                    return enumImageCondition.BadFinger;
                case BM_ImageCondition.BM_IMAGE_CONDITION_GOOD:
                    return enumImageCondition.Ok;
                case BM_ImageCondition.BM_IMAGE_CONDITION_NOT_USABLE:
                    return enumImageCondition.BadFinger;
                case BM_ImageCondition.BM_IMAGE_CONDITION_UNDETERMINED:
                    return enumImageCondition.Unknown;
                case BM_ImageCondition.BM_IMAGE_QUANTITY_ERROR:
                    return enumImageCondition.TooSmall;
                default:
                    throw new InvalidCastException();
            }
        }

        public static enumImagePresence Convert(BM_ImagePresent present)
        {
            switch (present)
            {
                // Present and present-with-doubt both become Present. Any other value throws, so a
                // successful call here never returns anything but Present.
                case BM_ImagePresent.BM_IMAGE_PRESENT:
                    return enumImagePresence.Present;
                case BM_ImagePresent.BM_IMAGE_PRESENT_DOUBT:
                    return enumImagePresence.Present;
                default:
                    throw new InvalidCastException();
            }
        }
    }
}
