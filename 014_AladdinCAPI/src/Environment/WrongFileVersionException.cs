/*
 * Defines an exception for a file of the wrong version, built from a message and optionally the
 * exception that caused it.
 */
using System;

namespace Aladdin.CAPI.Environment
{
	public class WrongFileVersionException : SystemException
	{
		
		[Aladdin.Logging.DebugAspect]
		public WrongFileVersionException(string message, System.Exception exception) : base(message, exception) 
		{
		}
		
		[Aladdin.Logging.DebugAspect]
		public WrongFileVersionException(string message) : base(message) 
		{
		}
	}
}
