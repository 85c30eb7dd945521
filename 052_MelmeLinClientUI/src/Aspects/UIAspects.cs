using System;

namespace MelmeLin.Client.UI.Aspects
{
    // The form's logging and UI-thread aspects. They are woven by PostSharp, which is not
    // served here (see stubs/PostSharp): without the weaver they are plain markers and the
    // methods run on the calling thread, as SYRERIX's OnGUIThread does.

    [AttributeUsage(AttributeTargets.Method)]
    public class LogActionAspectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class LogAspectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExecutionTraceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class InvokeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class EventUiHandlerAttribute : Attribute { }
}
