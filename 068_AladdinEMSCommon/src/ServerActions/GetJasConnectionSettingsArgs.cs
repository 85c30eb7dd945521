/*
 * Field-less arguments asking for JAS connection settings; OperationName returns "CONFIG_READ", as
 * the email config request does.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class GetJasConnectionSettingsArgs : ServerActionArgsBase
    {
        public override string OperationName { get { return "CONFIG_READ"; } }
    }
}
