/*
 * Extends ISettingsStorage with reading and deleting component properties, keyed by component and
 * property name and an optional application id.
 */
using System;
using SYRERIX.Common.Host.Interfaces;

using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Interfaces
{
    public interface IClusterSettingsStorage : ISettingsStorage
    {
        ComponentConfigurationEntity[] GetComponentProperties(Guid? applicationId, string component, string property);
        void DeleteComponentProperty(Guid? applicationId, string component ,string property);
    }
}
