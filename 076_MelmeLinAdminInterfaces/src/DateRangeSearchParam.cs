/*
 * Serializable date range whose setters round the start down to a whole second and push the end to
 * .999 of its second. It defaults to today's UTC date and carries an unserialized kind that steers
 * equality.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Common;

namespace MelmeLin.Admin.Interfaces
{
  [DataContract]
  public class DateRangeSearchParam
  {
    DateTime _dateFrom;
    DateTime _dateTo;

    [DataMember]
    public DateTime DateFrom
    {
      get
      {
        return this._dateFrom;
      }
      set
      {
        this._dateFrom = value.AddMilliseconds(-value.Millisecond);
      }
    }

    [DataMember]
    public DateTime DateTo
    {
      get
      {
        return this._dateTo;
      }
      set
      {
        this._dateTo = value.AddMilliseconds(-value.Millisecond).AddMilliseconds(999);
      }
    }

    [IgnoreDataMember]
    public EDateRangeFilterKind DateRangeFilterKind { get; set; }

    public DateRangeSearchParam()
    {
      this.DateFrom = DateTime.UtcNow.Date;
      this.DateTo = DateTime.UtcNow.Date.AddDays(1).AddSeconds(-1);

      DateRangeFilterKind = EDateRangeFilterKind.Custom;
    }

    /// <summary>
    /// Exact bounds matter only for Custom and DailyOnly; with any other kind, two instances are
    /// equal when their kinds match, whatever their dates.
    /// </summary>
    protected bool Equals(DateRangeSearchParam other)
    {
      if (DateRangeFilterKind == EDateRangeFilterKind.Custom || DateRangeFilterKind == EDateRangeFilterKind.DailyOnly)
      {
        return DateTo.Equals(other.DateTo) && DateFrom.Equals(other.DateFrom);
      }
      return DateRangeFilterKind == other.DateRangeFilterKind;
    }

	}
}
