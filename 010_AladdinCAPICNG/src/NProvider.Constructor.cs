using System;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.CAPI.CNG
{
	public abstract partial class NProvider
	{
        // конструктор
        public NProvider(IFactory factory, string name)
        {
            // открыть провайдер хранения ключей
            hProvider = new NProviderHandle(name, 0); this.factory = factory; this.name = name;
        }
        // открытый ключ по описателю
        public virtual SubjectPublicKeyInfo GetPublicKeyInfo(NKeyHandle hPublicKey)
        {
            // формат ключа не поддерживается
            throw new NotSupportedException();
        }
	}
}
