/*
 * Describes a print template for list display and lazily builds the column metadata used to sort
 * and show templates. SortParameters creates its array once under a static lock and then returns
 * the same instance to every caller.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Printing
{
    [DataContract]
    public class PrintTemplateInfo
    {
        /// <summary>
        /// Guards the one-time creation of _sortParameters across threads.
        /// </summary>
        private static readonly object _staticLock = new object();
        private static SortPropertyInfo[] _sortParameters;

        [DataMember]
        public int Id { get; set; }
     
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string PrintTemplateTypeCode { get; set; }
        
        [DataMember]
        public string PrintTemplateTypeName { get; set; }

        [DataMember]
        public DateTime? CreatedDate { get; set; }
        
        [DataMember]
        public DateTime? ModifiedDate { get; set; }

        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                // The lock is taken on every read, not only the first, so the array can never be
                // created twice.
                lock (_staticLock)
                {
                    if (_sortParameters == null)
                    {
                        // Name is the default sort. VisibleIndex orders the first three columns,
                        // and the two date columns get no VisibleIndex here.
                        _sortParameters = new SortPropertyInfo[]
                        {
                           new SortPropertyInfo(
                                "Name",
                                "Name",
                                Messages.I_EAP_COMMON_NAME, typeof(string)) { VisibleIndex = 1, DefaultSort = true },

                            new SortPropertyInfo(
                                "PrintTemplateTypeName",
                                "PrintTemplateTypeName",
                                DisplayNames.PRINT_TEMPLATE_TYPE_NAME, typeof(string)) { VisibleIndex = 2 },

                            new SortPropertyInfo(
                                "Description",
                                "Description",
                                Messages.I_EAP_COMMON_DESCRIPTION, typeof(string)) { VisibleIndex = 3 },

                            new SortPropertyInfo(
                                "CreatedDate",
                                "CreatedDate",
                                DisplayNames.CREATED_DATE, typeof(DateTime?)),

                            new SortPropertyInfo(
                                "ModifiedDate",
                                "ModifiedDate",
                                DisplayNames.MODIFIED_DATE, typeof(DateTime?))
                        };
                    }
                }
                // Every caller shares this array, so changing its elements affects all later
                // readers.
                return _sortParameters;
            }
        }

        public override string ToString()
        {
            // Returns the name alone, which may be null.
            return this.Name;
        }
    }
}
