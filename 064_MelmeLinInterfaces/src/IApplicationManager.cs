/*
 * Lists, adds and updates applications; an update passes the Guid plus title, full name and
 * version as separate strings.
 */
using System;

using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;

namespace MelmeLin.Interfaces
{
    public interface IApplicationManager
    {        
        Application[] GetApplications();

        void AddApplication(Application application);
        void UpdateApplication(Guid id, string Title, string FullName, string Version);        
    }
}
