/*
 * Defines configuration error exceptions that each wrap a causing exception. The subclasses add
 * nothing but their type, so callers can catch a specific failure (section lookup, crypto factory
 * loading or initialisation, culture loading) or the shared base for all of them.
 */
using System;
using System.Configuration;

using Aladdin.Logging;

namespace Aladdin.CAPI.Environment
{
    public class EnvConfigException : ConfigurationErrorsException
    {
        /// <summary>
        /// The message passed to the base is empty, so any useful detail has to come from the inner
        /// exception e.
        /// </summary>
        [ DebugAspect ]
        public EnvConfigException( Exception e ) : base( string.Empty, e )
        {
        }
    }

    public class SectionNotFoundException : EnvConfigException
    {
        [ DebugAspect ]
        public SectionNotFoundException( Exception e ) : base( e )
        {
        }
    }

    public class CryptoFactoryLoadException : EnvConfigException
    {
        [ DebugAspect ]
        public CryptoFactoryLoadException( Exception e ) : base( e )
        {
        }
    }

    public class CryptoFactoryInitException : EnvConfigException
    {
        [ DebugAspect ]
        public CryptoFactoryInitException( Exception e ) : base( e )
        {
        }
    }

    public class CultureLoadException : EnvConfigException
    {
        [ DebugAspect ]
        public CultureLoadException( Exception e ) : base( e )
        {
        }
    }
}
