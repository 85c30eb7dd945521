/*
 * Lists event kinds for certificate backup import, shown to users as localized text through
 * LocalizedEnumConverter.
 */
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine
{
    [TypeConverter(typeof (LocalizedEnumConverter))]
    public enum ImportEventType
    {
        CertificateNotFound,
        Error,
        Imported,
        AlreadyExists,
        TokenNotFound,
        ArchiveNotFound,
    }
}
