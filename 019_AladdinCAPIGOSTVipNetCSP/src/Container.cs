/*
 * Extends the generic CSP container only to keep the provider it was opened through; the
 * constructor passes everything else to the base class.
 */
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.VipNet.CSP
{
    /// <summary>
    /// Контейнер VipNet CSP.
    /// </summary>
    public class Container : Aladdin.CAPI.CSP.Container
    {
        // провайдер контейнера
        private readonly Aladdin.CAPI.CSP.Provider m_Provider;

        // конструктор
        public Container(ContainerInfo info, ContainerHandle handle, uint mode, 
            Authentication authentication, Aladdin.CAPI.CSP.Provider provider)
            : base(info, handle, mode, authentication)
        {
            // The new Provider property hides the base one, so only code that sees this class by
            // its own type gets m_Provider.
            m_Provider = provider;
        }
        // провайдер контейнера
        protected new Aladdin.CAPI.CSP.Provider Provider { get { return m_Provider; } }
    }
}
