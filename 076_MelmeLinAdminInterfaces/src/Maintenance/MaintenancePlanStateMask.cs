/*
 * Localized states of a maintenance plan run; the numbers are not sequential, so Failed is 100 and
 * Canceling through Queue are 10 to 13.
 */
using System.Collections.Generic;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter))]
    public enum MaintenancePlanStateMask
    {
        Unknown = 0,
        Running = 1,
        Finished = 2,
        Failed = 100,
        Canceling = 10,
        Canceled = 11,
        InitError = 12,
        Queue= 13
    }
}
