// Stand-in for SYRERIX.Common.UI.ExceptionHelper (SYRERIX framework, not in the tree):
// message texts built from exceptions.
using System;
using System.Text;

namespace SYRERIX.Common.UI
{
    public static class ExceptionHelper
    {
        /// <summary>The messages of the exception and its inner exceptions, each ended with a period.</summary>
        public static string GetExceptionMessage(this Exception ex)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                string message = TerminateMessage(e.Message);
                if (string.IsNullOrEmpty(message) || text.ToString().Contains(message))
                    continue;
                if (text.Length > 0)
                    text.Append(' ');
                text.Append(message);
            }
            return text.ToString();
        }

        /// <summary>Ends the text with a period unless it already ends with a sentence mark.</summary>
        public static string TerminateMessage(string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return msg;
            string trimmed = msg.TrimEnd();
            if (trimmed.Length == 0)
                return trimmed;
            char last = trimmed[trimmed.Length - 1];
            if (last == '.' || last == '!' || last == '?' || last == ':' || last == '…')
                return trimmed;
            return trimmed + ".";
        }
    }
}
