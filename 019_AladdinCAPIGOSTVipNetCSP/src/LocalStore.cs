/*
 * Maps a local key-container store onto a cryptographic provider and names each container with an
 * \\.\HKLM\ or \\.\HKCU\ prefix that selects system or user scope. Enumeration asks the provider
 * for container identifiers and keeps each one that lies under the expanded scope directory and
 * holds a key the provider accepts, then strips the directory to form the name. GetContainerInfo
 * turns such a name back into a scope and a short name. BuildContainerPath rebuilds from these the
 * full path that create, open and delete pass to AcquireContainer. The two directory templates are
 * set once in the static constructor and shared by all instances.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

using Aladdin.Logging;

using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.VipNet.CSP.Constants;

#region Aladdin.CAPI.GOST.VipNet.CSP namespace

namespace Aladdin.CAPI.GOST.VipNet.CSP
{
	#region LocalStore

	public class LocalStore : Aladdin.CAPI.CSP.ProviderStore
	{
		#region Constructor

		/// <summary>
		/// The base store receives local-machine key flags and a new password cache of its own for
		/// each store instance.
		/// </summary>
		public LocalStore(Aladdin.CAPI.CSP.Provider provider) 
			:
			base(provider, KeyFlags.LocalMachine, new PasswordCache())
		{
		}

		#endregion

		#region ProviderStore

        /// <summary>
        /// Holds environment-variable templates rather than real paths; every user expands them
        /// again, and the trailing backslash lets a short name be appended directly.
        /// </summary>
        public static readonly string cUserStorePath;

        public static readonly string cMachineStorePath;

		/// <summary>
		/// Tells callers of the base store that containers may be protected by an empty password.
		/// </summary>
		public override bool EmptyPasswordSupported
		{
			get { return true; }
		}

        public override string[] EnumerateContainers(IScope scope)
        {
            ProviderHandle provider = Provider.Handle;

            List<string> names = new List<string>();

            // Получить ключевые контейнеры в обоих хранилищах
            if(scope.Equals(Scope.System) || scope.Equals(Scope.Any))
            {
                // Despite its name, this variable holds the expanded machine directory.
                string userPath = System.Environment.ExpandEnvironmentVariables(cMachineStorePath);

                // A separate handle opened with its own flags lists the machine containers, while
                // the user branch below reuses the store's own provider handle.
                ProviderHandle machineProvider = new ProviderHandle(
                    provider.Type, provider.Name, null, 0xF0000060u);

                string[] uids = machineProvider.EnumerateContainers(8u);

                foreach (string uid in uids)
                {
                    // The prefix test ignores case. For example, an identifier made of the
                    // expanded machine directory followed by key1 yields the name \\.\HKLM\key1.
                    if (uid.StartsWith(userPath, StringComparison.InvariantCultureIgnoreCase) && 
                        CheckContainerOwnership(uid, VipNetProvider.CRYPT_MACHINE_KEYSET))
                    {
                        names.Add(String.Format(@"\\.\HKLM\{0}", uid.Substring(userPath.Length)));
                    }
                }
            }

			// With Scope.Any both branches run, so machine names come before user names in the
			// result.
			if(scope.Equals(Scope.User) || scope.Equals(Scope.Any))
            {
                string userPath = System.Environment.ExpandEnvironmentVariables(cUserStorePath);

                string[] uids = provider.EnumerateContainers(8u);

                foreach (string uid in uids)
                {
                    if (uid.StartsWith(userPath, StringComparison.InvariantCultureIgnoreCase) && 
                        CheckContainerOwnership(uid, 0))
                    {
                        names.Add(String.Format(@"\\.\HKCU\{0}", uid.Substring(userPath.Length)));
                    }
                }
            }

			// Вернуть перечисленные имена
			return names.ToArray();
        }

        /// <summary>
        /// Opens the container, tries the key-exchange key and then the signature key, and returns
        /// the compatibility verdict for the first key that exists. If neither key exists it
        /// returns false, and if the open throws, the exception leaves enumeration.
        /// </summary>
        private bool CheckContainerOwnership(string path, uint openFlags)
        {
            ProviderHandle provider = Provider.Handle;

            // открыть контейнер
            ContainerHandle container = ContainerHandle.Zero;

            try
            {
                container = provider.AcquireContainer(
                    path, 64u | openFlags);

                // проверить наличие
                for (KeyType keyType = KeyType.AT_KEYEXCHANGE;
                    keyType <= KeyType.AT_SIGNATURE; keyType++)
                {
                    KeyHandle key = KeyHandle.Zero;

                    // The key handle is destroyed on every path, including the early return and a
                    // throwing GetUserKey.
                    try
                    {
                        // Извлечь открытый ключ
                        key = container.GetUserKey((uint)keyType);

                        if (!key.Equals(KeyHandle.Zero)) return ((Provider)Provider).IsCompatibleKey(key);
                    }
                    finally { key.Destroy(); }
                }
            }
            finally { container.Destroy(); }

            return false;
        }

        static LocalStore()
        {
            cUserStorePath = @"%LOCALAPPDATA%\Infotecs\Containers\";
            cMachineStorePath = @"%PROGRAMDATA%\InfoTeCS\Containers\";
        }

        /// <summary>
        /// Both prefixes are nine characters long, so Substring(9) leaves the short name. Unlike
        /// enumeration, this match is case-sensitive, and any other name throws ArgumentException.
        /// </summary>
        public override ContainerInfo GetContainerInfo(string name)

        {
            if (name.StartsWith(@"\\.\HKLM\"))
            {
                return new ContainerInfo(this, name, Scope.System, name.Substring(9));
            }
            else if (name.StartsWith(@"\\.\HKCU\"))
            {
                return new ContainerInfo(this, name, Scope.User, name.Substring(9));
            }

            throw new ArgumentException();
        }

        public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
        {
            ProviderHandle provider = Provider.Handle;
           
            // VendorAuthentication, including subclasses, clears the default flag. The machine
            // keyset bit goes only into the acquire flags, so the Container receives flags without
            // it.
            uint flags = 64u;

            if (authentication != null)
            {
                if (typeof(VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                {
                    flags = 0;
                }
            }

            uint acquireFlags = flags;

            if (info.Scope.Equals(Scope.System))
            {
                acquireFlags |= VipNetProvider.CRYPT_MACHINE_KEYSET;
            }

            string containerName = BuildContainerPath(info);

            // создать контейнер
            ContainerHandle container = provider.AcquireContainer(containerName, acquireFlags | VipNetProvider.CRYPT_NEWKEYSET);

            // вернуть ключевой контейнер
            return new Container(info, container, flags, authentication, Provider);
        }

        /// <summary>
        /// The caller chooses the flags, and the scope bit is added only for the AcquireContainer
        /// call. The Container keeps the caller's flags unchanged.
        /// </summary>
        public virtual Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, 
			Authentication authentication, uint flags)
        {
            ProviderHandle provider = Provider.Handle;

            // получить имя контейнера
            string name = BuildContainerPath(info); uint scopeFlags = (uint)(info.Scope.Equals(Scope.System) ? VipNetProvider.CRYPT_MACHINE_KEYSET : 0);

            // открыть ключевой контейнер
            ContainerHandle container = provider.AcquireContainer(name, flags | scopeFlags);

			// вернуть ключевой контейнер
			return new Container(info, container, flags, authentication, Provider);
		}

		public override Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication)
		{
            // The same default-flag choice as CreateContainer, so open and create pass matching
            // flags for a given authentication type.
            uint flags = 64u;

            if (authentication != null)
            {
                if (typeof(VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                {
                    flags = 0;
                };
            }

            // открыть ключевой контейнер
            return OpenContainer(info, access, authentication, flags);
		}

		public override void DeleteContainer(ContainerInfo info, Authentication authentication)
		{
            // The container argument is used only to reach its provider handle. Deletion is an
            // AcquireContainer call with the delete flag plus the scope bit, and the null return
            // value carries nothing.
            ContainerFunction call = delegate(Aladdin.CAPI.Container container)
            {
                ProviderHandle provider = ((Aladdin.CAPI.CSP.Provider)container.Info.Store.Provider).Handle;

                string name = BuildContainerPath(info);

                // удалить ключевой контейнер
                provider.AcquireContainer(name, VipNetProvider.CRYPT_DELETEKEYSET |
                    (info.Scope.Equals(Scope.System) ? VipNetProvider.CRYPT_MACHINE_KEYSET : 0));

                return null;
            };

            // удалить ключевой контейнер
            using (Aladdin.CAPI.Container container = OpenContainer(info, FileAccess.ReadWrite, authentication)) 
                container.Invoke(call, false);
        }

        /// <summary>
        /// For user scope and the name key1, the result is the expanded user directory followed by
        /// key1. Scope.Any and every other scope throw, so the caller must resolve a concrete scope
        /// first.
        /// </summary>
        internal static string BuildContainerPath(ContainerInfo info)
        {
            string basePath;

            if ((info.Scope.Equals(Scope.User)))
            {
                basePath = cUserStorePath;
            }
            else if ((info.Scope.Equals(Scope.System)))
            {
                basePath = cMachineStorePath;
            }
            else
            {
                throw new ArgumentException("Bad scope");
            }

            basePath = System.Environment.ExpandEnvironmentVariables(basePath);

            return String.Format("{0}{1}", basePath, info.Name);
        }

        public override string MakeContainerName(IContainerNameSpecification nameSpec)
        {
            ContainerNameSpecification nameSpecification = nameSpec as ContainerNameSpecification;

            if (nameSpecification == null) 
                throw new ArgumentException(String.Format("Bad parameter type: {0}", nameSpec.GetType()), "nameSpec");

            // Reader name and container name are joined with no separator. Any specification of
            // another type is rejected with ArgumentException.
            return String.Format("{0}{1}", nameSpecification.ReaderName, nameSpecification.ContainerName);
        }

        #endregion
    }

	#endregion
}

#endregion
