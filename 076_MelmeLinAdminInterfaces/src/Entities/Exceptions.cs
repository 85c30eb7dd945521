using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Exception to be thrown when more profiles are defined than allowed
    /// </summary>
    public class MultipleProfileConfigurationException : Exception
    {
		/// <summary>
		/// Carries no message or inner exception; the type alone signals the error.
		/// </summary>
		public MultipleProfileConfigurationException()
		{

		}
    }

	/// <summary>
	/// Exception to be thrown when no profile is defined
	/// </summary>
	public class NoProfileConfigurationException : Exception
	{
		/// <summary>
		/// Carries no message or inner exception; the type alone signals the error.
		/// </summary>
		public NoProfileConfigurationException()
		{

		}
	}
}
