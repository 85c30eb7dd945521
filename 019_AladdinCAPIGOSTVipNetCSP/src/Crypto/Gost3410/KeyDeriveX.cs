using System;
using System.Runtime.InteropServices;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost3410
{
    ///////////////////////////////////////////////////////////////////////////   
    // Провайдер VipNet
    ///////////////////////////////////////////////////////////////////////////   
    public class KeyDeriveX : IKeyDeriveX
    {
        // Используемый поставщик
        private readonly Aladdin.CAPI.CSP.Provider m_Provider;
        // Идентификатор алгоритма упаковки
        private String m_WrapOid;

        /////////////////////////////////////////////////////////////////////////
        // Конструктор
        /////////////////////////////////////////////////////////////////////////
        public KeyDeriveX(Aladdin.CAPI.CSP.Provider provider, String wrapOid)
        {
            // The wrap OID is kept as given; Generate compares it by exact string equality, so a
            // differently formatted OID takes the random branch.
            m_Provider = provider; m_WrapOid = wrapOid;
        }

        /////////////////////////////////////////////////////////////////////////
        // Алгоритм согласования ключа в экспертном режиме
        /////////////////////////////////////////////////////////////////////////
        public virtual byte[] Generate(IPublicKey publicKey, IRand rand)
        {
            // выделяем память для идентификатора 
            byte[] ukmData = new byte[8];

            // для указанного алгоритма упаковки UKM не генерируется
            if (m_WrapOid == "1.2.643.2.2.13.0")
            {
                // The UKM is always 8 bytes; for this wrap OID it is returned all zero rather than
                // random, and the rand argument is not used.
                Array.Clear(ukmData, 0, ukmData.Length); return ukmData;
            }

            // CSP для остальных алгоритмов может генерировать UKM
            // самостоятельно внутри процедуры согласования ключей,
            // но для единообразия генерируем UKM с помощью ДСЧ
            rand.Generate(ukmData, 0, 8); return ukmData;
        }

        /////////////////////////////////////////////////////////////////////////
        // Алгоритм согласования ключа
        /////////////////////////////////////////////////////////////////////////
        public virtual IKey DeriveKey(IPrivateKey privateKey, 
            IPublicKey publicKey, byte[] random)
        {
            // кодируем открытый ключ - тип BLOB не поддерживается для Gost x
            SubjectPublicKeyInfo publicKeyBlock = PKI.EncodePublicKey(publicKey);

            // получаем открытый ключ VipNet
            byte[] publicKeyInfo = m_Provider.ConvertPublicKeyInfo(
                0x2E23u, publicKeyBlock);

            // выделяем неуправляемую память для ключа      
            IntPtr blob = Marshal.AllocHGlobal(publicKeyInfo.Length);

            // The unmanaged buffer is released in finally whether the import succeeds or throws,
            // so no path leaks it. The private key is cast to the CSP private key type, so any
            // other implementation throws InvalidCastException here. A key with a container
            // imports through that container; one without a container imports through the provider
            // context, and the resulting handle is wrapped as the session key.
            try
            {
                // копируем ключ в неуправляемую память
                Marshal.Copy(publicKeyInfo, 0, blob, publicKeyInfo.Length);
 
                // получаем закрытый ключ
                KeyHandle privateKeyHandle = ((Aladdin.CAPI.CSP.PrivateKey)privateKey).Handle;

                // получаем контейнер ключа
                Aladdin.CAPI.CSP.Container container = ((Aladdin.CAPI.CSP.PrivateKey)privateKey).Container;

                // устанавливаем контекст закрытого ключа
                KeyHandle publicKeyHandle = (container != null) ? 
                    // устанавливаем контекст в контейнере
                    container.ImportKey(privateKeyHandle, blob, (uint)publicKeyInfo.Length, 0) :
                    // просто импортируем ключ в провайдере
                    m_Provider.Handle.Context.ImportKey(privateKeyHandle, blob, (uint)publicKeyInfo.Length, 0);

                // возвращаем созданный ключ сеанса
                return new SessionKey(publicKeyHandle, 1);
            }
            finally 
            {
                // очищаем неуправляемую память
                Marshal.FreeHGlobal(blob);
            }
        }
    }
}
