/*
 * Returns a new list of event categories on each call: the empty string first, then CRYPTO_DEVICE.
 */
using System.Collections.Generic;

namespace Aladdin.EMS.Common
{
    public static class EventCategoriesMap
    {
        public static List<string> GetAllCategories()
        {
            return new List<string> { string.Empty, CRYPTO_DEVICE };
        }

        public static string CRYPTO_DEVICE = "CRYPTO_DEVICE";
    }
}
