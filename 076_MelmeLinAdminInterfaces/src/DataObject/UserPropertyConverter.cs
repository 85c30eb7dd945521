/*
 * Extension that maps stored user properties to account property objects, copying the account
 * system id, field name, metadata id and value of each one.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MelmeLin.Common.AccountSystem;

    public static class UserPropertyConverter
    {
        public static List<UserAccountProperty> Convert(this IEnumerable<UserProperty> source)
        {
            // A null source yields an empty list, never null, so callers can iterate the result
            // directly.
            if(source == null)
                return new List<UserAccountProperty>();

            return source.Select(p => new UserAccountProperty()
            {
                AccountSystemId = p.AccountSystemId, 
                FieldName = p.FieldName,
                MetadataId = p.MetadataId,
                Value = p.Value
            }).ToList();
        }
    }
}
