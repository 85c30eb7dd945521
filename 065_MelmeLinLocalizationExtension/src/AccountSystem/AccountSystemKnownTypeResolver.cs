/*
 * Lists the extra types the account-system extension reports through IKnownTypeResolver: the user
 * account property metadata type and a list of it.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.WCF;

namespace MelmeLin.LocalizationExtension.AccountSystem
{
    public class AccountSystemKnownTypeResolver : IKnownTypeResolver
    {
        public IEnumerable<System.Type> GetTypes()
        {
            // A new list is built on every call, so no caller shares one collection.
            return new List<System.Type>
            {
                typeof(UserAccountPropertyMetadata),
                typeof(List<UserAccountPropertyMetadata>)
            };
        }
    }
}
