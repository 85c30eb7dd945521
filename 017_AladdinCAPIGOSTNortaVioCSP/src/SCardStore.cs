/*
 * Presents provider containers that sit on smart cards in readers known to the PC/SC card system.
 * Enumeration lists the provider's containers with flags 272 and keeps those named \\.\<reader>\
 * for a card present in the scope. It then keeps only those holding a user key the provider
 * accepts. FindContainer does the same, matching the final name segment, and returns that segment.
 * Create and open acquire by the container's unique name and wrap the handle in this namespace's
 * Container. Deletion picks CFkcContainer when the store is a CFkcSmartCardStore. Every instance
 * of this class and its subclasses shares one static PasswordCache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aladdin.CAPI.CSP;
namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    public class SCardStore : Aladdin.CAPI.CSP.SCardStore
    {
        public SCardStore(Aladdin.CAPI.CSP.Provider provider)
            : base(provider, KeyFlags.Exportable, Cache)
        { }
        #region implement abstract methods

        public override string[] EnumerateContainers(IScope scope)
        {
            string[] containers = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle.EnumerateContainers(272);
            var supportedContainers = new List<string>();

            var cards = Aladdin.CAPI.SCard.PCSC.CardSystem.Instance.EnumerateCards(scope);

            foreach (var card in cards)
            {
                // For a reader named Reader 0 this matches names starting with \\.\Reader 0\.
                var cardFilter = string.Format(@"\\.\{0}\", card.Reader.Name);
                for (var i = 0; i < containers.Length; i++)
                    if (containers[i].StartsWith(cardFilter))
                        supportedContainers.Add(containers[i]);
            }

            return FilterContainersByAlg(supportedContainers);
         }

        public override string FindContainer(IScope scope, string containerName, StringComparison comparisionMode)
        {
            var containers = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle.EnumerateContainers(272);
            var supportedContainers = new List<string>();

            var cards = Aladdin.CAPI.SCard.PCSC.CardSystem.Instance.EnumerateCards(scope);

            foreach (var card in cards)
            {   
                var cardFilter = string.Format(@"\\.\{0}\", card.Reader.Name);
                for (var i = 0; i < containers.Length; i++)
                    if (containers[i].StartsWith(cardFilter)&& containers[i].EndsWith(string.Format("\\{0}",containerName), comparisionMode))
                        supportedContainers.Add(containers[i]);
            }

            var foundContainers=FilterContainersByAlg(supportedContainers);
            // Only the first compatible match is used. For \\.\Reader 0\abc it returns abc, and it
            // returns null when nothing matches.
            return  foundContainers.Length>0? foundContainers[0].Substring(foundContainers[0].LastIndexOf('\\')+1) : null;
        }

        public override void SetDefaultContainer(ContainerHandle handle)
        {
            const uint PP_TOKEN_SET_DEFAULT_CONTAINER = 135;
            // Sets provider parameter 135 to 0 on the given handle.
            Aladdin.CAPI.CSP.Handle.SetParam(handle, PP_TOKEN_SET_DEFAULT_CONTAINER, 0u, 0u);
        }

        public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
        {
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;
            uint flags = 64;

            if (authentication != null && typeof(Aladdin.CAPI.CSP.VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                flags = 0;

            // Only creation ORs in 8. The flags without 8 become the container's mode, 64 by
            // default or 0 for VendorAuthentication.
            var acqHandle = providerHandle.AcquireContainer(info.UniqueName, flags | 8);

            return new Container(info, acqHandle, flags, authentication);
        }

        public override Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication)
        {
            uint flags = 64;

            if (authentication != null && typeof(Aladdin.CAPI.CSP.VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                flags = 0;

            return OpenContainer(info, access, authentication, flags);
        }

        /// <summary>
        /// Container.GenerateKey calls this overload with flags 0. CFkcSmartCardStore overrides it
        /// to return CFkcContainer.
        /// </summary>
        public virtual Aladdin.CAPI.Container OpenContainer(ContainerInfo info, FileAccess access, Authentication authentication, uint flags)
        {
            ProviderHandle providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

            var acqHandle = providerHandle.AcquireContainer(info.UniqueName, flags);

            return new Container(info, acqHandle, flags, authentication);
        }

        public override void DeleteContainer(ContainerInfo info, Authentication authentication)
        {
            uint flags = 64;

            if (authentication != null && typeof(Aladdin.CAPI.CSP.VendorAuthentication).IsAssignableFrom(authentication.GetType()))
                flags = 0;

            DeleteContainerAction delete = new DeleteContainerAction();
            ContainerFunction deleteContainer = new ContainerFunction(delete.Invoke);

            var provider = (Provider)this.Provider;
            var providerHandle = provider.Handle;

            var acqHandle = providerHandle.AcquireContainer(info.UniqueName, flags);
            // Checks the runtime type of this store, so CFkcSmartCardStore and its subclasses
            // delete through CFkcContainer.
            if (typeof(CFkcSmartCardStore).IsAssignableFrom(this.GetType()))
            {
                CFkcContainer sContainer = null;
                var container = new CFkcContainer(info, acqHandle, flags, authentication);
                bool success = false;
                try
                {
                    sContainer = container;
                    // Passes true when bit 64 is set in flags. With the default flags 64 this
                    // gives true, and with VendorAuthentication's 0 it gives false.
                    sContainer.Invoke(deleteContainer, ((int)flags >> 6 & 1) == 1);
                    success = true;
                }
                finally { if (!success) sContainer.Dispose(); }
                sContainer.Dispose();
            }
            else
            {
                Container sContainer = null;
                var container = new Container(info, acqHandle, flags, authentication);
                bool success = false;
                try
                {
                    sContainer = container;
                    sContainer.Invoke(deleteContainer, ((int)flags >> 6 & 1) == 1);
                    success = true;
                }
                finally { if (!success) sContainer.Dispose(); }
                sContainer.Dispose();
            }
            
            // Only for provider version 774 with a timestamp that contains 2013 or 2014, the scope
            // is enumerated again. If the container is still listed, it is acquired and deleted
            // once more with false, and the loop stops at the first match.
            if (provider.Version == 774 && (provider.Timestamp.Contains("2013") || provider.Timestamp.Contains("2014")))
            {
                var containers = EnumerateContainers(info.Scope);
                for (var i = 0; i < containers.Length; i++)
                    if (containers[i].Equals(info.UniqueName))
                    {
                        var cHandle = providerHandle.AcquireContainer(info.UniqueName, flags);
                        Aladdin.CAPI.CSP.Container sContainer = null;
                        var container = new Aladdin.CAPI.CSP.Container(info, cHandle, flags, authentication);
                        bool success = false;
                        try
                        {
                            sContainer = container;
                            sContainer.Invoke(deleteContainer, false);
                            success = true;
                        }
                        finally { if (!success) sContainer.Dispose(); }
                        sContainer.Dispose();
                        break;
                    }
            }
            // The base store's deletion always runs last, after the provider-side deletion.
            base.DeleteContainer(info, authentication);
        }

        #endregion

        #region implementation

        /// <summary>
        /// Unlike the registry filter, a key of type 1 that is present but incompatible does not
        /// stop the search, so type 2 is still checked. A name is kept if either key is compatible.
        /// Names are acquired exactly as given, with flags 64.
        /// </summary>
        protected string[] FilterContainersByAlg(List<string> containers)
        {
           var filteredContainers = new List<string>();
            foreach (var container in containers)
            {
                var providerHandle = ((Aladdin.CAPI.CSP.Provider)this.Provider).Handle;

                var containerHandle = Aladdin.CAPI.CSP.ContainerHandle.Zero;
                try
                {
                    containerHandle = providerHandle.AcquireContainer(container, 64);

                    for (var keyType = 1U; keyType <= 2U; keyType++)
                    {
                        var keyHandle = KeyHandle.Zero;
                        try
                        {
                            keyHandle = containerHandle.GetUserKey(keyType);
                            if ((IntPtr)keyHandle != (IntPtr)KeyHandle.Zero && ((Provider)this.Provider).IsCompatibleKey(keyHandle))
                            {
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

        /// <summary>
        /// This cache is static and is created before any constructor passes it to the base class.
        /// It is separate from PasswordCacheSingletone.
        /// </summary>
        private static PasswordCache Cache = new PasswordCache();
    }
}
