/*
 * Wraps a caught exception, reusing its message and keeping it as the inner exception.
 */
using System;

namespace MelmeLin.Admin.Interfaces.EntityFramework
{
    [Serializable]
    public class UniqueKeyViolatedException : Exception
    {
        public UniqueKeyViolatedException(Exception ex)
            : base(ex.Message, ex)
        {
        }
    }
}
