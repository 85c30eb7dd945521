/*
 * Two container types sit on a provider container handle and change how keys are generated and
 * stored. When its mode has bit 0x0040 set, Container reads a password parameter and a context
 * parameter from its own handle. It then reopens the same container through its store with flags
 * 0, copies both parameters onto the new handle, authenticates and generates the key there.
 * Finally it returns the new key from the original handle. CFkcContainer lets the base class
 * generate or import keys, then silently reacquires its handle through the provider. Setting a
 * certificate also writes the container's display name.
 */
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.CSP;
using System;

namespace Aladdin.CAPI.GOST.NortaVio.CSP
{
    /// <summary>
    /// Wraps a provider container and routes key generation through a temporary second handle when
    /// the mode bit is set.
    /// </summary>
    public class Container : Aladdin.CAPI.CSP.Container
    {
        public Container(ContainerInfo info, ContainerHandle handle, uint mode, Authentication authentication)
            : base(info, handle, mode, authentication)
        {
        }

        public override KeyHandle GenerateKey(uint keyType, uint flags)
        {
            const uint BPP_MODE_FLAG = 0x0040;

            // The stores in this namespace pass mode 64 (0x40) unless the authentication is
            // VendorAuthentication, in which case they pass 0. So a default open takes this path,
            // and a vendor-authenticated open falls through to the base class.
            if ((Mode & BPP_MODE_FLAG) != 0)
            {
                // Key type 1 reads parameter 95; every other key type reads 94. The same number is
                // used again to write the value onto the reopened handle.
                int keyParam = keyType == 1 ? 95 : 94;

                //// Выполняем аутентификацию к дефолтовому контейнеру
                Authenticate();

                // Получаем пароль и параметры контекста
                string passwordData = Aladdin.CAPI.CSP.Handle.GetParamS(Handle, (uint)keyParam, 0);
                // Both values are read after Authenticate, so they come from an authenticated
                // handle.
                string contextParam = Aladdin.CAPI.CSP.Handle.GetParamS(Handle, 92, 0);

                //// Переоткрываем контейнер
                Aladdin.CAPI.CSP.Container sContainer = null;
                // Only registry and smart-card stores are matched. Both are asked for the overload
                // that takes explicit flags, with 0, so the reopened container's mode is 0.
                if (typeof(RegistryStore).IsAssignableFrom(this.Info.Store.GetType()))
                    sContainer = (Aladdin.CAPI.CSP.Container)((RegistryStore)this.Info.Store).OpenContainer(this.Info, System.IO.FileAccess.ReadWrite,
                                                                           authentication, 0);
                else if (typeof(SCardStore).IsAssignableFrom(this.Info.Store.GetType()))
                    sContainer = (Aladdin.CAPI.CSP.Container)((SCardStore)this.Info.Store).OpenContainer(this.Info, System.IO.FileAccess.ReadWrite,
                                                                           authentication, 0);

                // The key is generated through the handle's Context rather than
                // sContainer.GenerateKey, which keeps this override from running again. The
                // finally block disposes the temporary container even when authentication or
                // generation throws.
                try
                {
                    // Задаем пароль и параметры контекста
                    Aladdin.CAPI.CSP.Handle.SetParam(sContainer.Handle, (uint)keyParam, passwordData, 0);
                    // The password and context must be on the new handle before its Authenticate
                    // call, which comes next.
                    Aladdin.CAPI.CSP.Handle.SetParam(sContainer.Handle, 92, contextParam, 0);


                    // Выполняем аутентификацию к переоткрытому контейнеру
                    sContainer.Authenticate();

                    // Генерируем ключ во временном контейнере
                    sContainer.Handle.Context.GenerateKey(keyType, flags);
                }
                finally
                {
                    // Закрываем временный контейнер
                    sContainer?.Dispose();
                }

                // Открываем созданный ключ в исходном контейнере
                return Handle.GetUserKey(keyType);
            }
            else
                return base.GenerateKey(keyType, flags);
        }
    }

    /// <summary>
    /// Keeps an optional provider so it can reacquire its own container handle after keys are
    /// written.
    /// </summary>
    public class CFkcContainer : Aladdin.CAPI.CSP.Container
    {
        /// <summary>
        /// Only the five-argument constructor sets this. CreateContainerHandle dereferences it, so
        /// a container made with the four-argument constructor cannot reacquire its handle.
        /// </summary>
        private Aladdin.CAPI.CSP.Provider m_provider;
        public CFkcContainer(ContainerInfo info, ContainerHandle handle, uint mode, Authentication authentication, Aladdin.CAPI.CSP.Provider provider)
            : base(info, handle, mode, authentication)
        {
            // If the assignment below throws, the finally block releases what the base constructor
            // acquired before the exception leaves the constructor.
            bool success = false;

            try
            {
                this.m_provider = provider;

                success = true;
            }

            finally { if (!success) base.Dispose(true); }
        }

        public CFkcContainer(ContainerInfo info, ContainerHandle handle, uint mode, Authentication authentication)
            : base(info, handle, mode, authentication)
        {
            bool success = false;

            try
            {
                this.m_provider = null;

                success = true;
            }

            finally { if (!success) base.Dispose(true); }
        }

        public override KeyHandle GenerateKey(uint keyType, uint flags)
        {
            // The container is authenticated before the base class generates the key. The handle
            // is then reacquired through CreateContainerHandle, and the key is read from the fresh
            // handle.
            Authenticate();
            base.GenerateKey(keyType, flags);
            Aladdin.CAPI.CSP.Container.CreateHandleCallback openContainer = CreateContainerHandle;
            base.ReopenContainerHandleWithSilent(openContainer);

            //// Открываем ключевые объекты
            return Handle.GetUserKey(keyType);
        }

        /// <summary>
        /// After the base import, the handle is reacquired so that the returned key ID refers to
        /// objects that are visible through the new handle.
        /// </summary>
        public override byte[] SetKeyPair(IRand rand, KeyUsage keyUsage, KeyFlags keyFlags, IPublicKey publicKey, IPrivateKey privateKey)
        {
            byte[] keyID = base.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey);
            // Открываем ключевые объекты
            Aladdin.CAPI.CSP.Container.CreateHandleCallback openContainer = CreateContainerHandle;
            base.ReopenContainerHandleWithSilent(openContainer);
            return keyID;
        }

        public override void SetCertificate(byte[] keyID, Certificate certificate)
        {
            base.SetCertificate(keyID, certificate);
            // The display name is written only after the base class has stored the certificate.
            SetFriendlyName();
        }

        private ContainerHandle CreateContainerHandle()
        {
            // The container is reacquired by its unique name with flags 64, the same value the
            // stores use by default.
            return this.m_provider.Handle.AcquireContainer(this.Info.UniqueName, 64);
        }

        private void SetFriendlyName()
        {
            IntPtr friendlyName = default(IntPtr);
            try
            {
                // The name is copied into unmanaged memory as a UTF-16 string and passed to the
                // handle as parameter 142.
                friendlyName = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(this.Info.Name);
                this.Handle.SetParam(142, friendlyName, 0);
            }
            finally
            {
                // The unmanaged copy is freed whether or not SetParam throws.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(friendlyName);
            }
        }
    }
}
