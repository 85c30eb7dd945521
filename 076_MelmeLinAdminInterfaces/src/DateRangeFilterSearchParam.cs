/*
 * Serializable search criteria pairing a date range with visible columns, filter parameters and a
 * free-text search string. The date setters normalise values to whole-second bounds. A protected
 * equality check decides whether two criteria sets would produce the same result.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Common;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Admin.Interfaces {
    [DataContract]
    public class DateRangeFilterSearchParam : IFilterSearchParam, IEmptySearchParam, IVisibleColumnsSearchParam, ISearchTextParam {
        DateTime _dateFrom;
        DateTime _dateTo;

        #region IVisibleColumnsSearchParam Members

        [DataMember]
        public string[] VisibleColumns {
            get;
            set;
        }

        #endregion

        #region IFilterSearchParam Members

        [DataMember]
        public DateTime DateFrom {
            get {
                return _dateFrom;
            }
            set {
                // Drops the sub-second part, so 10:15:30.456 is stored as 10:15:30.000 and the
                // range starts on a whole second.
                _dateFrom = value.AddMilliseconds(-value.Millisecond);
            }
        }

        [DataMember]
        public DateTime DateTo {
            get {
                return _dateTo;
            }
            set {
                // Clears the milliseconds and then adds 999, so 10:15:30.456 becomes 10:15:30.999
                // and the whole last second stays inside the range.
                _dateTo = value.AddMilliseconds(-value.Millisecond).AddMilliseconds(999);
            }
        }

        [IgnoreDataMember]
        public EDateRangeFilterKind DateRangeFilterKind { get; set; }
        #endregion

        #region ISearchTextParam Members

        [DataMember]
        public string SearchString {
            get;
            set;
        }

        #endregion

        public DateRangeFilterSearchParam() {
            DateFrom = DateTime.UtcNow.Date;
            // The default range is today's UTC date; 23:59:59 goes through the DateTo setter and
            // becomes 23:59:59.999.
            DateTo = DateTime.UtcNow.Date.AddDays(1).AddSeconds(-1);

            VisibleColumns = new string[] { };
            FilterParameter = new FilterParameter[] { };

            SearchString = string.Empty;

            DateRangeFilterKind = EDateRangeFilterKind.Custom;
        }
        [DataMember]
        public FilterParameter[] FilterParameter {
            get;
            set;
        }

        /// <summary>
        /// Column and filter arrays are sorted before comparison, so their order does not matter
        /// but duplicates do. For Custom and DailyOnly the exact bounds must match. For any other
        /// kind only the kind is compared, so two relative ranges computed at different times still
        /// count as equal.
        /// </summary>
        protected bool Equals(DateRangeFilterSearchParam other) {
            var hasSameResult = SearchString.Equals(other.SearchString) &&
                                VisibleColumns.OrderBy(x => x).SequenceEqual(other.VisibleColumns.OrderBy(x => x)) &&
                                FilterParameter.OrderBy(x => x).SequenceEqual(other.FilterParameter.OrderBy(x => x));
            if (DateRangeFilterKind == EDateRangeFilterKind.Custom || DateRangeFilterKind == EDateRangeFilterKind.DailyOnly)
            {
                hasSameResult = hasSameResult && DateTo.Equals(other.DateTo) && DateFrom.Equals(other.DateFrom);
            }
            else
            {
                hasSameResult = hasSameResult && DateRangeFilterKind == other.DateRangeFilterKind;
            }
            return hasSameResult;
        }
    }
}
