/*
 * Container store whose containers are opened and deleted by UniqueName through the owning
 * provider's handle. Every instance shares one static password cache.
 */
namespace Aladdin.CAPI.STB.Elbezo.CSP
{
    using Aladdin.CAPI;
    using Aladdin.CAPI.CSP;
    using CSP = Aladdin.CAPI.CSP;

    #region SCardStore

    public class SCardStore : CSP.ProviderStore
    {
        #region Construction

        public SCardStore(CSP.Provider provider)
            : base(provider, KeyFlags.None, Cache)
        {}

        #endregion

        #region ProviderStore Members

        /// <summary>
        /// Acquires the container with flags 8u and wraps it in a CSP.Container with 0 and the
        /// given authentication.
        /// </summary>
        public override CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
        {
            // выделить контейнер
            ProviderHandle provider = ((CSP.Provider)Provider).Handle; ContainerHandle hContainer = 
                provider.AcquireContainer(info.UniqueName, 8u); 

            // вернуть контейнер
            return new CSP.Container(info, hContainer, 0, authentication);
        }
        public override void DeleteContainer(ContainerInfo info, Authentication authentication)
        {
            // удалить контейнер
            ProviderHandle provider = ((CSP.Provider)Provider).Handle; 
            // The provider-level delete runs first; if it throws, base.DeleteContainer is not
            // reached.
            provider.DeleteContainer(info.UniqueName, /* dwFlags */ 0); base.DeleteContainer(info, authentication);
        }
        #endregion

        #region Data

        /// <summary>
        /// Static, so the stores of both providers use the same cache.
        /// </summary>
        private static CSP.PasswordCache Cache = new CSP.PasswordCache(); 
        #endregion
    }
    #endregion
}
