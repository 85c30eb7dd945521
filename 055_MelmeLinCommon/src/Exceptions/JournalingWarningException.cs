using System;


using SYRERIX.Common;

namespace MelmeLin.Common.Exceptions
{
  /// <summary>
  /// Warning wrapper with an empty message; the cause carried as InnerException holds the details.
  /// </summary>
  public class JournalingWarningException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="JournalingWarningException"/> class.
    /// </summary>
    /// <param name="exception">Cause.</param>
    public JournalingWarningException(Exception exception)
        : base(string.Empty, exception)
    {
      // Runs after the base constructor, so a null cause is rejected only once construction has
      // begun.
      Helpers.CheckNull(exception, "exception");
    }
  }
}
