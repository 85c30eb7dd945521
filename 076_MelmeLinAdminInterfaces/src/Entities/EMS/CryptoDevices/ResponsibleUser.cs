/*
 * Holds a read-only snapshot of a user's id, display name, account name and base account system
 * and parent object, built in the same way from either an AuthorizedUser or a User.
 */
using System;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class ResponsibleUser
    {
        public Int32 UserId { get; private set; }

        public String UserName { get; private set; }

        public Int32 BaseAccountSystemId { get; private set; }

        public String BaseParentObjectId { get; private set; }

        public String UserAccountName { get; private set; }

        /// <summary>
        /// UserName falls back to AccountName when FullName is null or empty; for example, FullName
        /// "" with AccountName "user1" gives UserName "user1". A null argument throws
        /// NullReferenceException on the first property access.
        /// </summary>
        public ResponsibleUser(AuthorizedUser azUser)
        {
            UserId = azUser.Id;
            if (!string.IsNullOrEmpty(azUser.FullName))
                UserName = azUser.FullName;
            else
                UserName = azUser.AccountName;
            UserAccountName = azUser.AccountName;
            
            BaseAccountSystemId = azUser.BaseAccountSystemId;
            BaseParentObjectId = azUser.BaseParentObjectId;
        }

        /// <summary>
        /// Applies the same mapping and fallback as the AuthorizedUser constructor, reading from a
        /// User instead.
        /// </summary>
        public ResponsibleUser(User user)
        {
            UserId = user.Id;
            if (!String.IsNullOrEmpty(user.FullName))
                UserName = user.FullName;
            else
                UserName = user.AccountName;
            UserAccountName = user.AccountName;
            BaseAccountSystemId = user.BaseAccountSystemId;
            BaseParentObjectId = user.BaseParentObjectId;
        }
    }
}
