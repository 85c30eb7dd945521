/*
 * Result of the block-token action; it adds nothing to ServerActionResultBase.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Commands;
using Aladdin.EMS.Common.Localization;

namespace Aladdin.EMS.Common.ServerActions
{
    [DataContract]
    public class BlockTokenObjectResult : ServerActionResultBase
    {
    }
}
