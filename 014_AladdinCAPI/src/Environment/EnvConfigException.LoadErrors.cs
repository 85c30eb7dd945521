/*
 * Declares the exceptions raised when a part of the environment configuration fails to load or
 * cannot be created. Every type except the applet-id error takes the caught exception and passes
 * it to the EnvConfigException constructor, so a single handler for that base type catches the
 * whole group.
 */
using System;

namespace Aladdin.CAPI.Environment
{
	public class CollectorLoadException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public CollectorLoadException(System.Exception e) : base(e)
		{
		}
	}

	public class ConfigAppletNotFoundException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public ConfigAppletNotFoundException(System.Exception e) : base(e)
		{
		}
	}

	public class AppletNotFoundException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public AppletNotFoundException(System.Exception e) : base(e)
		{
		}
	}

	/// <summary>
	/// Unlike its neighbours, this type derives from ConfigurationErrorsException rather than
	/// EnvConfigException and takes a message instead of an inner exception, so a handler for
	/// EnvConfigException does not catch it.
	/// </summary>
	public class WrongAppletIdException : System.Configuration.ConfigurationErrorsException
	{
		
		[Aladdin.Logging.DebugAspect]
		public WrongAppletIdException(string message) : base(message) 
		{
		}
	}
	
	public class ModelLoadException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public ModelLoadException(System.Exception e) : base(e)
		{
		}
	}

	public class AppletProvLoadException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public AppletProvLoadException(System.Exception e) : base(e)
		{
		}
	}

	public class PluginLoadException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public PluginLoadException(System.Exception e) : base(e)
		{
		}
	}

	public class ModelProviderCreateException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public ModelProviderCreateException(System.Exception e) : base(e)
		{
		}
	}

	public class BiometricProviderCreateException : EnvConfigException
	{
		[Aladdin.Logging.DebugAspect]
		public BiometricProviderCreateException(System.Exception e) : base(e)
		{
		}
	}
}
