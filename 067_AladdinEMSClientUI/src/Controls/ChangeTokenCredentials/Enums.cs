/*
 * Two enums list the credential states of a container and of an applet, and both convert to text
 * through LocalizedEnumConverter.
 */
using System.ComponentModel;
using MelmeLin.Common.Localization;

// ReSharper disable CheckNamespace

namespace Aladdin.EMS.Client.UI.Controls.ChangeTokenCredentials
{
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EContainerCredentialsState
    {
        NotChanged,

        Changed,

        Deleted
    }

    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EAppletCredentialsState
    {
        NotChanged,

        Changed,

        /// <summary>
        /// Applets can be Locked but not Deleted, unlike containers.
        /// </summary>
        Locked
    }
}
