/*
 * Exception for a cancelled wizard operation, constructible only inside this assembly, with the
 * localized default message or a given one.
 */
using System;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards
{
    public class CancelOperationException : Exception
    {
        internal CancelOperationException() : 
            base(Messages.CancelOperationException_CancelOperationException)
        { }

        internal CancelOperationException(String message) : 
            base(message)
        { }
    }
}
