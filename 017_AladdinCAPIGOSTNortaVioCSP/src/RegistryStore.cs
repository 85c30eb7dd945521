/*
 * Presents provider containers that live in the registry under names beginning with \\.\HKLM\ for
 * system scope and \\.\HKCU\ for user scope. Enumeration asks the provider for system (flags 48)
 * and user (flags 272) containers and keeps those under the registry prefix. It rewrites that
 * prefix to the scope root, then keeps only containers whose first user key the provider accepts.
 * GetContainerInfo parses these names back into a scope and a bare name. Create, open and delete
 * rebuild the provider's \\.\REGISTRY\ name from that bare name and add 32 for system scope.
 * Containers are opened as this namespace's Container, so its key generation path applies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    public class RegistryStore : Aladdin.CAPI.CSP.ProviderStore
    {
        public RegistryStore(Aladdin.CAPI.CSP.Provider provider)
            : base(provider, KeyFlags.Exportable, PasswordCacheSingletone.Instance())
        { }

        #region implement abstract apis

        public override bool EmptyPasswordSupported
        {
            get { return true; }
        }

        public override string[] EnumerateContainers(IScope scope)
        {
            // Gives \\.\REGISTRY\. For example, \\.\REGISTRY\abc from the user listing becomes
            // \\.\HKCU\abc.
            string regPrefix = string.Format(@"\\.\{0}\", "REGISTRY");

            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;
            var enumContainersList = new List<string>();

            // Scope.Any runs both this branch and the user branch.
            if (scope.Equals(Scope.System) || scope.Equals(Scope.Any))
            {
                var systemContainerFullName = providerHandle.EnumerateContainers(48) as string[];
                foreach (var container in systemContainerFullName)
                    if (container.StartsWith(regPrefix))
                        enumContainersList.Add(container.Replace(regPrefix, @"\\.\HKLM\"));
            }
            if (scope.Equals(Scope.User) || scope.Equals(Scope.Any))
            {
                var userContainerFullName = providerHandle.EnumerateContainers(272) as string[];
                foreach (var container in userContainerFullName)
                    if (container.StartsWith(regPrefix))
                        enumContainersList.Add(container.Replace(regPrefix, @"\\.\HKCU\"));
            }

            // The rewritten names go through the key filter, which parses them again with
            // GetContainerInfo.
            return FilterContainersByAlg(enumContainersList);
        }

        public override ContainerInfo GetContainerInfo(string name)
        {
            // Both prefixes are 9 characters long, so \\.\HKLM\abc gives the name abc with system
            // scope. A name with any other prefix throws ArgumentException.
            if (name.StartsWith(@"\\.\HKLM\"))
                //system container
                return new ContainerInfo(this, name, Scope.System, name.Substring(9));
            else if (name.StartsWith(@"\\.\HKCU\"))
                //user container
                return new ContainerInfo(this, name, Scope.User, name.Substring(9));
            else
                throw new ArgumentException();
        }

        // создает контейнер
        public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
        {
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;
            // The flags become the container's mode. 64 enables the 0x40 path in
            // Container.GenerateKey, and VendorAuthentication switches it off with 0.
            uint flags = 64;

            if (authentication != null && typeof(Aladdin.CAPI.CSP.VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                flags = 0;

            // For the name abc this gives \\.\REGISTRY\abc. System scope adds 32 to the acquire
            // flags.
            var uniqueName = string.Format(@"\\.\{0}\{1}", "REGISTRY", info.Name);
            var scopeFlags = info.Scope.Equals(Scope.System) ? 32 : 0;

            // Only creation ORs in 8. Open and delete acquire without it.
            var acqHandle = providerHandle.AcquireContainer(uniqueName, (uint)scopeFlags | flags | 8);

            return new Container(info, acqHandle, flags, authentication);
        }

        // открывает контейнер
        public override Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication)
        {
            uint flags = 64;

            if (authentication != null && typeof(Aladdin.CAPI.CSP.VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                flags = 0;

            return OpenContainer(info, access, authentication, flags);
        }

        /// <summary>
        /// Container.GenerateKey calls this overload with flags 0 to get a second handle on the
        /// same container.
        /// </summary>
        public virtual Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication, uint flags)
        {
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

            var uniqueName = string.Format(@"\\.\{0}\{1}", "REGISTRY", info.Name);
            var scopeFlags = info.Scope.Equals(Scope.System) ? 32 : 0;

            var acqHandle = providerHandle.AcquireContainer(uniqueName, (uint)scopeFlags | flags);

            return new Container(info, acqHandle, flags, authentication);
        }

        // удаляет контейнер
        public override void DeleteContainer(ContainerInfo info, Authentication authentication)
        {
            // Deletion always acquires with 64 plus the scope flag and uses the base CSP
            // Container, so none of this namespace's overrides run during it.
            Aladdin.CAPI.CSP.Container sContainer = null;
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

            var uniqueName = string.Format(@"\\.\{0}\{1}", "REGISTRY", info.Name);
            var scopeFlags = info.Scope.Equals(Scope.System) ? 32 : 0;
            var flags = (uint)(scopeFlags | 64);
            var acqHandle = providerHandle.AcquireContainer(uniqueName, flags);
            var container = new Aladdin.CAPI.CSP.Container(info, acqHandle, 64, authentication);

            ContainerFunction deleteContainer = new ContainerFunction(new DeleteContainerAction().Invoke);
            bool success = false;
            try
            {
                sContainer = container;
                // The provider-side delete action runs first, then the base store's own deletion.
                sContainer.Invoke(deleteContainer, true);
                base.DeleteContainer(info, authentication);
                success = true;
            }
            finally { if (!success) sContainer.Dispose(); }
            sContainer.Dispose();
        }

        /// <summary>
        /// Only ContainerNameSpecification is accepted. Reader name and container name are joined
        /// with no separator, so reader R and container c give Rc.
        /// </summary>
        public override string MakeContainerName(IContainerNameSpecification nameSpec)
        {
            ContainerNameSpecification spec = nameSpec as ContainerNameSpecification;

            if (spec == null)
                throw new ArgumentException(string.Format("Bad parameter type: {0}", nameSpec.GetType()), "nameSpec");

            return string.Format(@"{0}{1}", spec.ReaderName, spec.ContainerName);
        }
        #endregion

        #region implementation
        #region filter key container
        /// <summary>
        /// Keeps a container if the first user key found, trying key type 1 and then 2, is
        /// compatible with the provider. A compatible key keeps the name and stops the search. An
        /// incompatible one drops the name without trying type 2. A container with neither key is
        /// dropped.
        /// </summary>
        private string[] FilterContainersByAlg(List<string> containers)
        {
            var filteredContainers = new List<string>();
            foreach (var container in containers)
            {
                var providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

                var containerHandle = Aladdin.CAPI.CSP.ContainerHandle.Zero;
                try
                {
                    var key = GetContainerInfo(container);
                    // User scope acquires with flags 64. Any other scope adds 32, matching the
                    // system flag used elsewhere.
                    var scopeFlags = (key.Scope == Aladdin.CAPI.Scope.User) ? 0 : 32;

                    // The HKLM or HKCU name is converted back to the provider's \\.\REGISTRY\ form
                    // before acquiring.
                    var uniqueName = string.Format(@"\\.\REGISTRY\{0}", key.Name);
                    int flags = (int)(scopeFlags | 64);
                    containerHandle = providerHandle.AcquireContainer(uniqueName, (uint)flags);

                    for (var keyType = 1U; keyType <= 2U; keyType++)
                    {
                        var keyHandle = KeyHandle.Zero;
                        try
                        {
                            keyHandle = containerHandle.GetUserKey(keyType);
                            if ((IntPtr)keyHandle != (IntPtr)KeyHandle.Zero)
                            {
                                if (((Provider)this.Provider).IsCompatibleKey(keyHandle))
                                    filteredContainers.Add(container);
                                break;
                            }
                        }
                        finally { keyHandle.Destroy(); }
                    }
                }
                finally { containerHandle.Destroy(); }
            }

            return filteredContainers.ToArray();
        }
        #endregion
        #endregion
    }
}
