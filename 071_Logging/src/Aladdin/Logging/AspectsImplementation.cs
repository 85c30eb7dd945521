/*
 * Writes entry and exit trace lines through the log4net logger named ServicesTrace for methods and
 * constructors that the two PostSharp boundary aspects are multicast onto. Each aspect looks the
 * logger up in RuntimeInitialize and keeps it in a field, so OnEntry and OnExit write nothing when
 * that logger is not configured or was never looked up. PublicAspect chooses the level per method,
 * while DebugAspect always writes at debug level.
 */
using System;
using System.Reflection;
using log4net;
using PostSharp.Extensibility;
using PostSharp.Aspects;

namespace Aladdin.Logging
{
    [Serializable]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.StaticConstructor, AllowMultiple = false)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class PublicAspect : OnMethodBoundaryAspect
	{
		/// <summary>
		/// Non-serialized because PostSharp serializes the aspect instance when it weaves it at
		/// build time. The logger is set at run time instead, and stays null when LogManager.Exists
		/// finds no ServicesTrace logger.
		/// </summary>
		[NonSerialized]
		private ILog m_Logger = null;

		/// <summary>
		/// Level "Debug" writes public members at debug level too.
		/// </summary>
		private readonly string m_Level;

		public PublicAspect() {}

		public PublicAspect(string level) { m_Level = level; }
		
		public override void OnEntry(MethodExecutionArgs args)
		{
			if (m_Logger != null)
			{
				// Public members log at info unless the level passed to the constructor is exactly
				// "Debug", and non-public members always log at debug. With the parameterless
				// constructor, a public method logs at info and a private one at debug.
				if (args.Method.IsPublic && m_Level != "Debug")
				{
					m_Logger.InfoFormat("Entering [ {0} of type '{1}' ] ...", args.Method, args.Method.ReflectedType);
				}
				else
				{
					m_Logger.DebugFormat("Entering [ {0} of type '{1}' ] ...", args.Method, args.Method.ReflectedType);
				}
			}
		}

		public override void OnExit(MethodExecutionArgs args)
		{
			if (m_Logger != null)
			{
				if (args.Method.IsPublic && m_Level != "Debug")
				{
					m_Logger.InfoFormat("Leaving [ {0} of type '{1}' ] ...", args.Method, args.Method.ReflectedType);
				}
				else
				{
					m_Logger.DebugFormat("Leaving [ {0} of type '{1}' ] ...", args.Method, args.Method.ReflectedType);
				}
			}
		}

		public override void RuntimeInitialize(MethodBase method)
		{
			m_Logger = LogManager.Exists("ServicesTrace");
		}
	}

    [Serializable]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.StaticConstructor, AllowMultiple = false)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class DebugAspect : OnMethodBoundaryAspect
	{
		[NonSerialized]
		private ILog m_Logger = null;

		/// <summary>
		/// True leaves constructors untraced.
		/// </summary>
		public bool SkipConstructor { get; set; }

		public Severity Severity { get; set; }

		/// <summary>
		/// False turns the trace of the target off.
		/// </summary>
		public bool Log { get; set; } = true;
		
		public override void OnEntry(MethodExecutionArgs args)
		{
			if (m_Logger != null)
			{
				m_Logger.DebugFormat("Entering [ {0} of type '{1}' ] ...", args.Method, args.Method.ReflectedType);
			}
		}

		public override void OnExit(MethodExecutionArgs args)
		{
			if (m_Logger != null)
			{
				m_Logger.DebugFormat("Leaving [ {0} of type '{1}' ] ...", args.Method, args.Method.ReflectedType);
			}
		}

		public override void RuntimeInitialize(MethodBase method)
		{
			// Returning here leaves m_Logger null, so setting Log to false, or setting
			// SkipConstructor on a constructor, turns off both the entry and the exit lines for
			// that target.
			if (!Log || (SkipConstructor && method.IsConstructor)) return;

			m_Logger = LogManager.Exists("ServicesTrace");
		}
	}
}
