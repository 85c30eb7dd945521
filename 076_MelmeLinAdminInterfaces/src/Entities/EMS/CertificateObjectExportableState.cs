using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// Состояния экспорта сертификата, прочитанного с рабочей станции.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum CertificateObjectExportableState
    {
        /// <summary>
        /// Only Unknown and Exportable have explicit values; the rest follow automatically as 2, 3,
        /// 4 and 5, so inserting a member would renumber them.
        /// </summary>
        Unknown = 0,
        Exportable = 1,
        NoKeysBackup,
        NoCertBody,
        NoConnector,
        NotCurrentMasterKey
    }
}
