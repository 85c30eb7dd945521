/*
 * Supplies a client's version information: subclasses provide the transport version, and the
 * assembly version is read at run time. Both versions are also exposed as strings, alongside
 * header names and a namespace for carrying them.
 */
using System;
using System.Reflection;

namespace MelmeLin.Common.Versioning
{
    /// <summary>
    /// Represents the base trasport version information
    /// </summary>
    public abstract class TransportVersionContext
    {
        #region Initalization
        protected TransportVersionContext() { }        
        #endregion

        #region Abstract
        /// <summary>
        /// Each derived context supplies this value. Both transport properties read it on every
        /// access, so if it is null the string form throws.
        /// </summary>
        protected abstract Version _TransportVersion { get; }
        #endregion

        #region Properties
        public Version ClientAssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        public string ClientAssemblyVersionStr
        {
            get
            {
                return ClientAssemblyVersion.ToString();
            }
        }

        public Version ClientTransportVersion { get { return _TransportVersion; } }
        public string ClientTransportVersionStr { get { return _TransportVersion.ToString(); } }
        #endregion

        public readonly string ASSEMBLY_VERSION_HEADER = "AssemblyVersion";
        public readonly string TRANSPORT_VERSION_HEADER = "TransportVersion";
        public readonly string HEADER_NS = "http://vendor.example/schemas/EAP";
    }
}
