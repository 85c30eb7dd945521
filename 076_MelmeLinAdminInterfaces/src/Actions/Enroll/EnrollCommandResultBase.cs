/*
 * Base for enrollment results whose unserialized Name is the runtime type name, such as
 * "FormatTokenCommandResult".
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class EnrollCommandResultBase : TokenCommandResult
    {
        [IgnoreDataMember]
        public virtual string Name => GetType().Name;
    }
}
