/*
 * Search filter for maintenance plan results that adds an optional result state to a date range.
 * Its value equality makes two filters with the same settings compare equal.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  [DataContract]
  public class MaintenancePlanResultSearchParam : DateRangeSearchParam, IEmptySearchParam
  {
    [DataMember]
    public MaintenancePlanStateMask? Result { get; set; }

    protected bool Equals(MaintenancePlanResultSearchParam other)
    {
      return Result == other.Result && base.Equals(other);
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      // Equality requires the exact same runtime type, so a derived filter never equals this one.
      if (obj.GetType() != GetType())
        return false;

      return Equals((MaintenancePlanResultSearchParam) obj);
    }

    public override int GetHashCode()
    {
      // The hash mixes Result (0 when null), DateFrom and DateTo using the multiplier 397.
      return (((Result.HasValue ? Result.Value.GetHashCode() : 0) * 397) ^ DateFrom.GetHashCode()) * 397 ^
             DateTo.GetHashCode();
    }
  }
}
