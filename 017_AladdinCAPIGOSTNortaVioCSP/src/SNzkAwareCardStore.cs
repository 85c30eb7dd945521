/*
 * SNzkAwareCardStore renames smart-card containers by their provider unique names, and
 * CFkcSmartCardStore makes its containers CFkcContainer. For each container the base class lists,
 * the SNzk store reads the unique name. Names under the longer SCARD prefix PREFIX, or under the
 * shorter prefix, are rewritten to those SCARD forms. The public UseNzk field chooses between the
 * two forms. MakeContainerName builds the same forms when the name specification carries the
 * applet keyed by _CT2_GUID. GetContainerInfo accepts them next to ordinary \\.\ reader names.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    public class SNzkAwareCardStore : SCardStore
    {
        /// <summary>
        /// Defaults to false. It should be set before names are enumerated or built, because both
        /// read it.
        /// </summary>
        public bool UseNzk;
        public SNzkAwareCardStore(Aladdin.CAPI.CSP.Provider provider)
            : base(provider)
        {
            bool success = false;
            try
            {
                UseNzk = false;
                success = true;
            }
            finally
            {
                if (!success) this.Dispose();
            }
        }

        #region override 
        public override Type ContainerNameSpecificationType
        {
            get
            {
                // MakeContainerName casts to this type, so any other specification type throws
                // InvalidCastException.
                return typeof(ContainerNameSpecification3);
            }
        }

        public override string MakeContainerName(IContainerNameSpecification nameSpec)
        {
            ContainerNameSpecification3 spec = (ContainerNameSpecification3)nameSpec;

            // The format strings use only {1}, the applet value, and {2}, the container name, so
            // the reader name is not part of these names. With applet value X and container c, the
            // result is the shorter prefix followed by X\c, or the PREFIX form when UseNzk is set.
            if (spec.Applets.ContainsKey(_CT2_GUID))
            {
                if (UseNzk)
                    return string.Format(@"SCARD\JACARTA_Crypt_{1}\{2}", spec.ReaderName, spec.Applets[_CT2_GUID], spec.ContainerName);
                else
                    return string.Format(@"SCARD\JACARTA_{1}\{2}", spec.ReaderName, spec.Applets[_CT2_GUID], spec.ContainerName);
            }
            else
                return string.Format(@"\\.\{0}\{1}", spec.ReaderName, spec.ContainerName);
        }

        public override string[] EnumerateContainers(IScope scope)
        {
            var newcontainers = new List<string>();

            // The base list is already filtered by reader and key compatibility.
            string[] containers = base.EnumerateContainers(scope);

            var prefix = "SCARD\\JACARTA_";
            var PREFIX = "SCARD\\JACARTA_Crypt_";
            string container;
            var containerPath = string.Empty;
            for (var i = 0; i < containers.Length; i++)
            {
                container = containers[i];
                var container_name = container.Substring(container.LastIndexOf("\\") + 1);

                // Each listed container is acquired once more to read its unique name, and the
                // prefix checks below use that name.
                containerPath = GetUniqueName(container);

                // PREFIX is tested first because it begins with the shorter prefix. In the other
                // order, those names would take the shorter branch.
                if (containerPath.StartsWith(PREFIX))
                {
                    // Takes the text between the prefix and the next backslash. For PREFIX
                    // followed by ABC\x, item is ABC.
                    var item = containerPath.Substring(PREFIX.Length, containerPath.IndexOf("\\", PREFIX.Length) - PREFIX.Length);

                    if (UseNzk)
                    {
                        var itemToAdd = string.Format("{0}{1}\\{2}", PREFIX, item, container_name);
                        if (!newcontainers.Contains(itemToAdd))
                            newcontainers.Add(itemToAdd);
                    }
                    else
                    {
                        // The count includes the container itself, so hits > 1 means the base list
                        // returned this exact name more than once. Only then is a short-prefix
                        // name added, and it is filtered by key compatibility again.
                        var hits = 0; 
                        for (var j = 0; j < containers.Length; j++)
                        {
                            if (containers[j] == container)
                                hits = hits + 1;
                        }
                        if (hits > 1)
                        {

                            var itemToAdd =     string.Format("{0}{1}\\{2}", prefix, item, container_name);
                            if (!newcontainers.Contains(itemToAdd))
                            {
                                List<string> listToFilter = new List<string>();
                                listToFilter.Add(itemToAdd);
                                newcontainers.AddRange(this.FilterContainersByAlg(listToFilter));
                            }
                        }
                    }
                }
                else if (containerPath.StartsWith(prefix) && (!UseNzk))
                {
                    var item = containerPath.Substring(prefix.Length, containerPath.IndexOf("\\", prefix.Length) - prefix.Length);
                    var itemToAdd = string.Format("{0}{1}\\{2}", prefix, item, container_name);
                    if (!newcontainers.Contains(itemToAdd))
                        newcontainers.Add(itemToAdd);
                }
                else if (!newcontainers.Contains(container))
                    newcontainers.Add(container);
            }

            return newcontainers.ToArray();
        }

        public override ContainerInfo GetContainerInfo(string fullName)
        {
            var readerPrefix = @"\\.\";
            // Only \\.\ reader names go to the base class. The SCARD forms get Scope.Any, with the
            // last path segment as the name.
            if (fullName.StartsWith(readerPrefix))
                return base.GetContainerInfo(fullName);
            else
            {
                var name = fullName.Substring(fullName.LastIndexOf("\\") + 1);
                return new ContainerInfo(this, fullName, Scope.Any, name);
            }
        }
        #endregion

        /// <summary>
        /// Уникальное имя контейнера (PP_UNIQUE_CONTAINER).
        /// </summary>
        private string GetUniqueName(string container)
        {
            var providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

            // The handle is acquired with flags 64 and destroyed after its unique name is read,
            // even if the read throws.
            var containerHandle = providerHandle.AcquireContainer(container, 64);
            try { return Aladdin.CAPI.CSP.Handle.GetParamS(containerHandle, PP.UNIQUE_CONTAINER, 0); }
            finally { containerHandle.Destroy(); }
        }

        #region static

        /// <summary>
        /// Matched against the keys of the specification's Applets dictionary.
        /// </summary>
        static readonly Guid _CT2_GUID = Guid.Parse("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD");

        #endregion
    }
 
    /// <summary>
    /// Uses CFkcContainer for created and opened containers, and SCardStore.DeleteContainer checks
    /// for this type.
    /// </summary>
    public class CFkcSmartCardStore : SCardStore
    {
        public CFkcSmartCardStore(Aladdin.CAPI.CSP.Provider provider)
            : base(provider)
        { }

        public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Aladdin.CAPI.Authentication authentication)
        {
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

            int flags = 0;

            // Creation acquires with flags 8 only and gives the container mode 0. It passes the
            // provider so the container can reacquire its handle after key writes.
            var acqHandle = providerHandle.AcquireContainer(info.UniqueName, 8);

            return new CFkcContainer(info, acqHandle, (uint)flags, authentication, (Aladdin.CAPI.CSP.Provider)this.Provider);
        }

        /// <summary>
        /// The three-argument OpenContainer inherited from SCardStore computes 64 or 0 and calls
        /// this override. This path uses the four-argument CFkcContainer constructor, which sets no
        /// provider.
        /// </summary>
        public override Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication, uint flags)
        {
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

            var acqHandle = providerHandle.AcquireContainer(info.UniqueName, flags);

            return new CFkcContainer(info, acqHandle, flags, authentication);
        }

    }
}
