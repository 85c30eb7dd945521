/*
 * Extension methods that turn AdminEventMessageType and AlertMessageType values into their int
 * codes by boxing and then unboxing. This works only while each enum's underlying type is int.
 */
using MelmeLin.Common.SmartList;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.Localization;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling
{
    public static class EnumHelpers
    {
        public static int ToInt(this AdminEventMessageType enumObj)
        {
            return (int)(object)enumObj;
        }

        public static int ToInt(this AlertMessageType enumObj)
        {
            return (int)(object)enumObj;
        }
    }
}
