/*
 * Marker attribute, allowed only on classes, carrying no data.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DisableSoftDeleteAttribute : Attribute
    {
    }
}
