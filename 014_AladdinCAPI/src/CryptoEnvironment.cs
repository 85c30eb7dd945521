/*
 * Builds a cryptographic environment from a configuration section by loading factory and culture
 * types by name through reflection. Each factory is created with a public parameterless
 * constructor or, failing that, one taking a PasswordCallback that is bound to a static method
 * named in the configuration. Cultures are keyed by OID, and each OID is mapped to the provider
 * named in its Rand setting when one of the loaded factories supplies it. ExtendEnvironment
 * repeats the loading, adding to the factories and cultures already held.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Reflection;
using System.Security;

namespace Aladdin.CAPI
{
	[Aladdin.Logging.PublicAspect]
	public class CryptoEnvironment : ICryptoEnvironment
	{
		ILog _log;
		Factories _factories; Dictionary<string, ICulture> _cultures;
		Dictionary<string, IProvider> _randoms;
		/// <summary>
		/// Taken only from the constructor's section, so ExtendEnvironment reuses this callback
		/// rather than any in the new configuration.
		/// </summary>
		Environment.ConfigPinCallback _pinCallback;

		public CryptoEnvironment(string file) : this(file, null)
		{
		}
		public CryptoEnvironment(Configuration config) : this(config, null)
		{
		}
		public CryptoEnvironment(string file, ILog log) : this(Environment.CryptoSection.GetFileSection(file), log)
		{
		}
		public CryptoEnvironment(Configuration config, ILog log) : this(Environment.CryptoSection.GetSection(config), log)
		{
		}
		public CryptoEnvironment(Environment.CryptoSection section, ILog log)
		{
			_log = log; WriteLog(LogLevel.Info, "{0} ctor", GetType());

			_cultures = new Dictionary<string, ICulture>();
			_randoms = new Dictionary<string, IProvider>();
			_factories = new Factories(new IFactory[0]);
			_pinCallback = section.PinCallback;
			LoadEnvironment(section);
		}
		public void ExtendEnvironment(Configuration config)
		{
			LoadEnvironment(Environment.CryptoSection.GetSection(config));
		}
		void LoadEnvironment(Environment.CryptoSection section)
		{
			// create crypto factory objects
			WriteLog(LogLevel.Info, "Load crypto factories");
			// Starts from the current factories so a later ExtendEnvironment call appends to them
			// instead of replacing them.
			var al = new List<IFactory>(_factories);
			foreach (Environment.ConfigFactory config in section.Factories)
			{
				// AddFactory turns every failure into CryptoFactoryInitException, so a factory
				// whose class or constructor can't be found is logged as a warning and skipped.
				try { WriteLog(LogLevel.Debug, "Add crypto factory: {0}", config.Class); al.Add(AddFactory(config.Class, _pinCallback)); }
				catch (Environment.CryptoFactoryInitException e) { WriteLog(LogLevel.Warn, "Skipped loading crypto factory {0}: {1}", config.Name, e.Message); continue; }
				catch (Exception e) { WriteLog(LogLevel.Error, "Failed to add crypto factory {0}: {1}", config.Name, e.Message); throw new Environment.CryptoFactoryLoadException(e); } // raise factory load exception
			}
			_factories = new Factories(al);

			// create general factory
			WriteLog(LogLevel.Info, "Create general crypto factory"); _factories = new Factories(al.ToArray());

			// create cultures, used internally
			WriteLog(LogLevel.Info, "Load national cultures"); foreach (Environment.ConfigCulture config in section.Cultures)
			{
				// Dictionary.Add throws on an OID already present, including one from an earlier
				// load; that error is wrapped as CultureLoadException.
				try { WriteLog(LogLevel.Debug, "Load culture: {0}", config.Class); _cultures.Add(config.OID, AddCulture(config.Class)); } 
				catch (Exception e) { WriteLog(LogLevel.Error, "Failed to add culture"); throw new Environment.CultureLoadException(e); } // raise culture load exception

				// can be no random provider
				if (String.IsNullOrEmpty(config.Rand)) { WriteLog(LogLevel.Debug, "Random provider not specifed"); _randoms.Add(config.OID, null); }
				else if (_factories.Providers.ContainsKey(config.Rand) == false) { WriteLog(LogLevel.Debug, "Random provider for {0} not found", config.Rand); _randoms.Add(config.OID, null); }
				else { WriteLog(LogLevel.Debug, "Random provider for {0} selected", config.Rand); _randoms.Add(config.OID, _factories.Providers[config.Rand]); }
			}
		}
		IFactory AddPinFactory(ConstructorInfo constructor, Environment.ConfigPinCallback pinCallback)
		{
			try
			{
				// parameter can be null
				if (pinCallback != null && String.IsNullOrEmpty(pinCallback.Class) == false && String.IsNullOrEmpty(pinCallback.Method) == false)
				{
					// The second argument makes a missing type throw here rather than return null.
					Type type = Type.GetType(pinCallback.Class, true);

					const BindingFlags methodFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod;
					Type[] types = new Type[] { typeof(ContainerInfo), typeof(PasswordFunction) };
					// Only a public static method with parameters (ContainerInfo,
					// PasswordFunction) is matched; CreateDelegate below also throws if it can't
					// be bound to PasswordCallback.
					MethodInfo methodInfo = type.GetMethod(pinCallback.Method, methodFlags, null, types, null);
					if (methodInfo == null) throw new TargetException();
					var pinCallbackDelegate = Delegate.CreateDelegate(typeof(PasswordCallback), methodInfo);

					return (IFactory)constructor.Invoke(new object[] { pinCallbackDelegate });
				}
				else return (IFactory)constructor.Invoke(new object[] { null });
			}
			catch (Exception e) { throw new Environment.CryptoFactoryInitException(e); }
		}
		IFactory AddFactory(string className, Environment.ConfigPinCallback pinCallback)
		{
			try
			{
				const BindingFlags objectFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.CreateInstance;

				Type type = Type.GetType(className, true);

				// try factory without password callback
				ConstructorInfo constructor = type.GetConstructor(objectFlags, null, Type.EmptyTypes, null);
				// A parameterless constructor takes priority, so the configured callback is
				// ignored for such factories.
				if (constructor != null) return (IFactory)constructor.Invoke(null);

				// try factory with password callback
				Type[] constructorTypes = new Type[] { typeof(PasswordCallback) };
				constructor = type.GetConstructor(objectFlags, null, constructorTypes, null);
				if (constructor == null) throw new TargetException();

				// create to pin-callback handler
				return AddPinFactory(constructor, pinCallback);
			}
			catch (Exception e) { throw new Environment.CryptoFactoryInitException(e); }
		}
		ICulture AddCulture(string className)
		{
			const BindingFlags objectFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.CreateInstance;

			Type type = Type.GetType(className, true);
			ConstructorInfo constructor = type.GetConstructor(objectFlags, null, Type.EmptyTypes, null);
			if (constructor == null) throw new TargetException();
			return (ICulture)constructor.Invoke(null);
		}
		public virtual IFactory Factories
		{
			get { return _factories; }
		}
		/// <summary>
		/// Throws KeyNotFoundException for an OID that no loaded culture registered.
		/// </summary>
		public virtual ICulture Culture(string oid)
		{
			return _cultures[oid];
		}
		public virtual IRand Rand(string oid, RandType type)
		{
			// An OID with no usable provider gets the shared Rand.Instance, so the type argument
			// has no effect there; an unknown OID throws KeyNotFoundException.
			if (_randoms[oid] == null) return Aladdin.CAPI.Rand.Instance;
			return _randoms[oid].GetRand(type);
		}
		public void WriteLog(LogLevel level, string format, params object[] objs)
		{
			// Formats only when a log is attached, so with no log a format string that doesn't
			// match its arguments raises no error.
			if (_log != null) _log.Write("EnvLogging", level, String.Format(format, objs));
		}
	}
}
