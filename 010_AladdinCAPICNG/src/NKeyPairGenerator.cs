using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

using Aladdin.ASN1;
using Aladdin.CAPI;

////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.CNG
{
    ////////////////////////////////////////////////////////////////////////
    public abstract class NKeyPairGenerator : ISoftwareKeyPairGenerator
    {
        // параметры
        protected NProvider   provider;
        /// <summary>
        /// Protected so derived generators can use the provider and key factory when they implement
        /// Generate.
        /// </summary>
        protected IKeyFactory keyFactory;

        // сгенерировать ключевую пару
		protected abstract NKeyHandle Generate(Container container, 
			uint keyType, int exportable);

        ////////////////////////////////////////////////////////////////////
        public NKeyPairGenerator(NProvider provider, IKeyFactory keyFactory)
        {
            // Both references are stored as given; ownership of the provider is not taken here.
            this.provider   = provider;
            this.keyFactory = keyFactory;
        }
    }
}
