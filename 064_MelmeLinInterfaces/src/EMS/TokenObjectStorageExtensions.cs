/*
 * Extension method that fetches every certificate object of one workstation from an
 * ITokenObjectStorage page by page. It builds one search filter: WorkstationId equal to the given
 * id, plus the optional store and user name. It then requests pages of up to 1000 items, moving
 * the offset by the number of items actually returned, until the offset reaches the total reported
 * by the storage.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common.SmartList;
using SYRERIX.Common;

namespace MelmeLin.Interfaces.EMS
{
    public static class TokenObjectStorageExtensions
    {
        public static CertificateObject[] GetAllWorkstationStoreCertificates(this ITokenObjectStorage tokenObjectStorage,
                                                                             int workstationId,
                                                                             CertificateObjectStore? store, string username = null)
        {
            Helpers.CheckNull(tokenObjectStorage, "tokenObjectStorage");

            var certificateSearchParam = new CertificateObjectSearchParameter
                                         {
                                             FilterParameter =
                                                 new FilterParameter[]
                                                 {
                                                     new EqualFilterParameter("WorkstationId", workstationId)
                                                 },
                                             Store = store,
                                             UserName = username
                                         };

            var allItems = new List<CertificateObject>();

            int totalItems = 0;
            // Page size; e.g. with 2350 matches and full pages, calls run at offsets 0, 1000 and
            // 2000, and the loop stops once offset is 2350.
            int itemsCount = 1000;
            int offset = 0;

            do
            {
                // totalItems is rewritten by every call, so the exit test uses the latest count
                // the storage reports.
                var items = tokenObjectStorage.GetWorkstationCertificateObjects(certificateSearchParam, null,
                                                                                offset,
                                                                                itemsCount,
                                                                                out totalItems);
                if (items != null)
                {
                    allItems.AddRange(items);
                    offset += items.Length;
                }
            } while (offset < totalItems);

            return allItems.ToArray();
        }
    }
}
