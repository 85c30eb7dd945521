using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// An XML-serializable string-to-string dictionary holding a user-defined object's named
    /// values.
    /// </summary>
    public class UserDefinedObjectStorage : XmlSerializableDictionary<string, string>
    {
    }
}
