namespace Aladdin.CAPI
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Security.Principal;
    using System.IO;
    using Aladdin.Logging;
    #region RegistryStore

    /// <summary>
    /// Registry store for files inside registry keys.
    /// </summary>
    public class RegistryStore : SoftwareStore
    {
        #region Construction

        /// <summary>
        /// Creates a registry store.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="scopeSystem">System scope.</param>
        /// <param name="scopeUser">User scope.</param>
        [PublicAspect]
        public RegistryStore(
            SoftwareProvider provider,
            RegistryScope scopeSystem,
            RegistryScope scopeUser) : base(provider)
        {
            this.scopeSystem = scopeSystem;
            this.scopeUser = scopeUser;
        }

        #endregion
        
        #region Containers

        /// <summary>
        /// Enumerates containers by scope.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <returns>The list of installed containers names.</returns>
        [PublicAspect]
        public override string[] EnumerateContainers(IScope scope)
        {
            // Check for auto scope.
            if (scope.Equals(CAPI.Scope.Any))
            {
                // Construct list.
                var list = new List<string>();
                // Any is resolved by recursing with System and then User, so machine containers
                // always come before user containers in the result.
                list.AddRange(EnumerateContainers(CAPI.Scope.System));
                list.AddRange(EnumerateContainers(CAPI.Scope.User));
                return list.ToArray();
            }

            // Use auto-scope.
            if (scope.Equals(CAPI.Scope.System)) scope = scopeSystem;
            if (scope == null) return new string[0];
            // System and User are remapped to the scopes given at construction, so after these two
            // lines only a RegistryScope passes the type check below.
            if (scope.Equals(CAPI.Scope.User)) scope = scopeUser;

            // Check type of scope.
            if (!(scope is RegistryScope)) throw new ArgumentException();
            RegistryScope registryScope = (RegistryScope)scope;

            // Open scope key.
            using (RegistryKey key = registryScope.Key.OpenSubKey(registryScope.Name))
            {
                // Subkey does not exist.
                if (key == null) return new string[0];

                // Enumerate sub-keys.
                string prefix = key.Name;
                // Names come back relative to the scope key and are rewritten in place to full
                // registry paths, such as HKEY_CURRENT_USER\Name\Container, which GetContainerInfo
                // accepts back.
                string[] subNames = ((SoftwareProvider)Provider).EnumerateContainers(key);

                // Add full prefixes.
                for (int i = 0; i < subNames.Length; i++)
                    subNames[i] = String.Format(@"{0}\{1}", prefix, subNames[i]);

                // Return sub names.
                return subNames;
            }
        }

        /// <summary>
        /// Gets sontainer info.
        /// </summary>
        /// <param name="name">The container’s full name.</param>
        /// <returns>The container info.</returns>
        [PublicAspect]
        public override ContainerInfo GetContainerInfo(string name)
        {
            // Desktop name corrections.
            if (name.StartsWith(@"\\.\HKLM\"))
            {
                // The short form depends on the configured scope name, so it is rejected when no
                // scope was given for that hive.
                if (scopeSystem == null) throw new ArgumentException();
                // The short prefix \\.\HKLM\ is nine characters long, so Substring(9) keeps only
                // the container part; for example \\.\HKLM\abc becomes HKEY_LOCAL_MACHINE\<system
                // scope name>\abc.
                name = String.Format(@"{0}\{1}\{2}",
                    "HKEY_LOCAL_MACHINE", scopeSystem.Name, name.Substring(9)
                    );
            }
            else if (name.StartsWith(@"\\.\HKCU\"))
            {
                if (scopeUser == null) throw new ArgumentException();
                name = String.Format(@"{0}\{1}\{2}",
                    "HKEY_CURRENT_USER", scopeUser.Name, name.Substring(9)
                    );
            }

            // Verify name.
            if (!name.StartsWith("HKEY_")) throw new ArgumentException();

            // Parse name.
            int i = name.IndexOf('\\');
            // The first separator ends the hive name and the last one begins the container name;
            // everything in between is the subkey path.
            int j = name.LastIndexOf('\\');
            // A name needs at least two separators, so HKEY_CURRENT_USER\abc is rejected because
            // it has no subkey.
            if (i < 0 || i == j) throw new ArgumentException();
            string root = name.Substring(0, i);
            // For HKEY_CURRENT_USER\Soft\Keys\c, i is 17 and j is 28, which gives the key
            // Soft\Keys and the container c.
            string key = name.Substring(i + 1, j - i - 1);

            // Construct scope.
            if (root == "HKEY_LOCAL_MACHINE")
            {
                RegistryScope scope = new RegistryScope(Registry.LocalMachine, key);
                return new ContainerInfo(this, name, scope, name.Substring(j + 1));
            }
            if (root == "HKEY_CURRENT_USER")
            {
                RegistryScope scope = new RegistryScope(Registry.CurrentUser, key);
                return new ContainerInfo(this, name, scope, name.Substring(j + 1));
            }

            // Unsupported scope.
            throw new ArgumentException();
        }

        #endregion
        
        #region Streams

        /// <summary>
        /// Creates a stream.
        /// </summary>
        /// <param name="info">The container info.</param>
        /// <returns>The stream.</returns>
        [PublicAspect]
        protected override Stream CreateStream(ContainerInfo info)
        {
            RegistryScope scope = (RegistryScope)info.Scope;
            // CreateSubKey opens the key or creates it if it is missing; the key is handed to the
            // stream rather than being disposed here.
            RegistryKey key = scope.Key.CreateSubKey(scope.Name);
            return new RegistryStream(key, info.Name, true);
        }

        /// <summary>
        /// Opens a stream.
        /// </summary>
        /// <param name="info">The container info.</param>
        /// <param name="access">The access mode.</param>
        /// <returns>The stream.</returns>
        [PublicAspect]
        protected override Stream OpenStream(ContainerInfo info, FileAccess access)
        {
            RegistryScope scope = (RegistryScope)info.Scope;
            // The key is writable only when the access mode is not Read, and the stream gets the
            // same writability.
            RegistryKey key = scope.Key.OpenSubKey(scope.Name, (access != FileAccess.Read));
            // A missing scope key means the container cannot exist, so this is reported as an I/O
            // error rather than returning null.
            if (key == null) throw new IOException();
            return new RegistryStream(key, info.Name, (access != FileAccess.Read));
        }

        /// <summary>
        /// Deletes a stream.
        /// </summary>
        /// <param name="info">The container info.</param>
        [PublicAspect]
        protected override void DeleteStream(ContainerInfo info)
        {
            // The container is a single value under the scope key, so deleting it removes only
            // that value and leaves the key in place.
            RegistryScope scope = (RegistryScope)info.Scope;
            using (RegistryKey key = scope.Key.OpenSubKey(scope.Name, true))
            {
                // Open key.
                if (key == null) throw new IOException();

                // Delete value (a creation cancelled before any write left none).
                key.DeleteValue(info.Name, false);
            }
        }

        /// <summary>
        /// Disposes the stream.
        /// </summary>
        /// <param name="stream">The stream to dispose.</param>
        [PublicAspect]
        internal protected override void DisposeStream(Stream stream)
        {
            // Close stream.
            stream.Dispose();
        }

        #endregion
        
        #region Variables

		// Registry scopes.
		RegistryScope scopeSystem;
		RegistryScope scopeUser;

        #endregion
    }
    #endregion
}
