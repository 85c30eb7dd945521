/*
 * Keeps the journal's event category names as static read-only strings and returns them together
 * as one list.
 */
using System.Collections.Generic;

namespace MelmeLin.Common
{
    /// <summary>
    /// Категории событий журнала; значение категории совпадает с её именем.
    /// </summary>
    public static class EventCategoriesMap
    {
        public static List<string> GetAllCategories()
        {
            // Each call builds a new list, so a caller may change it without affecting others; the
            // empty string comes first, ahead of the nine categories.
            return new List<string>
                {
                    string.Empty, ACCOUNTSYSTEM, BUSINESS_LOGIC, CARD_READER, CLIENT_SERVICE, CLIENT_UI,
                    LICENSING, MAINTENANCE, PROFILE, TOKEN
                };
        }

        /// <summary>
        /// A category added here must also be added to GetAllCategories, which names each field by
        /// hand.
        /// </summary>
        public static readonly string ACCOUNTSYSTEM = "ACCOUNTSYSTEM";
        public static readonly string BUSINESS_LOGIC = "BUSINESS_LOGIC";
        public static readonly string CARD_READER = "CARD_READER";
        public static readonly string CLIENT_SERVICE = "CLIENT_SERVICE";
        public static readonly string CLIENT_UI = "CLIENT_UI";
        public static readonly string LICENSING = "LICENSING";
        public static readonly string MAINTENANCE = "MAINTENANCE";
        public static readonly string PROFILE = "PROFILE";
        public static readonly string TOKEN = "TOKEN";
    }
}
