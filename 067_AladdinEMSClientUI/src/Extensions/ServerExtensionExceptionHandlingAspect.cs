using System;
using PostSharp.Aspects;

namespace Aladdin.EMS.Client.UI.Extensions
{
    /// <summary>
    /// Аспект обработки исключений публичных проверок расширения (Check*): исключение пишется в
    /// журнал и не выходит к диспетчеру событий. PostSharp здесь не вплетает аспекты (см. stubs/PostSharp),
    /// поэтому атрибут только помечает методы.
    /// </summary>
    [Serializable]
    public class ServerExtensionExceptionHandlingAspect : OnMethodBoundaryAspect
    {
    }
}
