/*
 * Format strings whose {0} slot is filled in to build account-system key names.
 */
namespace MelmeLin.Interfaces
{
    public class AccountManagerConsts
    {
        public const string ACCOUNT_SYSTEM_PREFIX = "ACCOUNT_SYSTEM_{0}";

        public const string CONNECTION_STRING_FORMAT = "CONNECTION_STRING_{0}";
    }
}
