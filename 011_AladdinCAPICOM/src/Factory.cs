/*
 * Exposes to COM clients a factory that turns Base64 strings, certificate directories and
 * configured key stores into COM certificate and private-key wrappers. Both constructors build a
 * crypto environment, from a configuration object or a file path, and a PKCS#12 provider over that
 * environment's factories. The PKCS#12 provider is kept apart from the environment's providers and
 * appended to them whenever keys are listed or selected. Most operations switch the thread's UI
 * culture to the construction culture and restore the caller's culture in a finally block, so text
 * produced meanwhile follows that culture even when a call throws.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Aladdin.CAPI;

using Aladdin.CAPI.GUI;

using Aladdin.Logging;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;

using Aladdin.CAPI.PKCS12;

namespace Aladdin.CAPI.COM
{
  /// <summary>
  /// AutoDual makes COM generate a dual class interface, so clients can bind through IDispatch or
  /// through the vtable.
  /// </summary>
  [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Factory : IFactory
    {
        /// <summary>
        /// Passed to every wrapper this factory creates; LCID reports it to COM clients.
        /// </summary>
        private CultureInfo cultureInfo;
        private ICryptoEnvironment environment;
        /// <summary>
        /// Built once over environment.Factories and added to a fresh provider list on each call,
        /// so the environment's own provider map is never changed.
        /// </summary>
        private IProvider providerPKCS12;

        public Factory(CultureInfo cultureInfo, Configuration config)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                // The culture is set before the environment is created, so anything created during
                // construction uses it too.
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                this.cultureInfo = cultureInfo;

                this.environment = new CryptoEnvironment(config, null);

                providerPKCS12 = new PKCS12.Provider(environment.Factories);
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }
        
        public Factory(CultureInfo cultureInfo, string file)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                this.cultureInfo = cultureInfo;

                this.environment = new CryptoEnvironment(file, null);

                providerPKCS12 = new PKCS12.Provider(environment.Factories);
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }

        /// <summary>
        /// Hidden from COM, because ICryptoEnvironment is a .NET type; only managed callers can
        /// reach it.
        /// </summary>
        [ComVisible(false)]
        public ICryptoEnvironment Environment
        {
            get { return environment; }
        }

        public virtual int LCID
        {
            get { return cultureInfo.LCID; }
        }

        public virtual ICertificate DecodeCertificate(String encodedCertificate)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                // A malformed Base64 string makes Convert.FromBase64String throw a FormatException
                // before any certificate parsing.
                CAPI.Certificate certificate = new CAPI.Certificate(Convert.FromBase64String(encodedCertificate), environment.Factories);

                return new COM.Certificate(cultureInfo, environment, certificate);
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }

        public virtual IPrivateKey DecodePrivateKey(String encodedPrivateKey)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                // The expected form is "providerName,containerName,certificateBase64", matching
                // the arguments passed to PrivateKey elsewhere in this class. Fewer than three
                // parts throws IndexOutOfRangeException, and parts after the third are ignored.
                string[] values = encodedPrivateKey.Split(',');

                CAPI.Certificate certificate = new CAPI.Certificate(Convert.FromBase64String(values[2]), environment.Factories);

                return new COM.PrivateKey(cultureInfo, environment, values[0], values[1], certificate);
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }

        /// <summary>
        /// Gathers certificates from *.cer files and then from PKCS#12 containers in one directory.
        /// Unlike the other operations, it leaves the thread culture unchanged.
        /// </summary>
        public virtual ICertificate[] EnumerateCertificates(String directory, KeyUsage keyUsage)
        {
            Aladdin.CAPI.IFactory factories = environment.Factories;

            List<CAPI.Certificate> objects = new List<CAPI.Certificate>();

            // The COM enum is mapped to the CAPI enum by numeric value, so both enums must keep
            // the same flag values.
            Aladdin.CAPI.KeyUsage usage = (Aladdin.CAPI.KeyUsage)(int)keyUsage;

            foreach (string file in Directory.GetFiles(directory, "*.cer"))
            {
                try
                {
                    CAPI.Certificate certificate = new CAPI.Certificate(file, factories);

                    // A certificate is kept only if it has every requested flag. For example, with
                    // two flags requested, a certificate that has just one of them is skipped.
                    // Requesting zero passes every certificate.
                    if ((certificate.KeyUsage & usage) != usage) continue;

                    // Contains uses the certificate type's equality, so a certificate present both
                    // as a .cer file and in a container appears once.
                    if (!objects.Contains(certificate)) objects.Add(certificate);
                }
                catch {}
            }

            DirectoryScope scope = new DirectoryScope(directory);

            // Only the first store returned for the directory scope is searched, so at least one
            // store must exist or indexing throws.
            ProviderStore[] stores = providerPKCS12.GetStores(scope);

            foreach (string name in stores[0].EnumerateContainers(scope))
            {
                try
                {
                    ContainerInfo info = stores[0].GetContainerInfo(name);

                    using (Container container = stores[0].OpenContainer(info, FileAccess.Read, null))
                    {
                        // The container filters key IDs by usage itself. Keys with no certificate
                        // are dropped below.
                        foreach (byte[] keyID in container.GetKeyIDs(usage))
                        {
                            CAPI.Certificate certificate = container.GetCertificate(keyID);

                            if (certificate != null && !objects.Contains(certificate))
                                objects.Add(certificate);
                        }
                    }
                }
                catch {}
            }
              
            // The result order is .cer files in GetFiles order, then container certificates.
            Certificate[] certificates = new Certificate[objects.Count];

            for (int i = 0; i < certificates.Length; i++)
                certificates[i] = new COM.Certificate(cultureInfo, environment, objects[i]);

            return certificates;
        }

        public virtual IPrivateKey SelectPrivateKey(IntPtr hwnd, KeyUsage keyUsage, String product)
        {
            // The callback calls CheckLicense on the chosen key only when a product is given. With
            // a null product, no check is made.
            return SelectPrivateKey(hwnd, keyUsage, privateKey => { if (product != null) privateKey.CheckLicense(product); });
        }

        [
            ComVisible(false)
        ]
        public PrivateKey SelectPrivateKey(IntPtr hwnd, KeyUsage keyUsage, PrivateKey.Check callback)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                Aladdin.CAPI.KeyUsage usage = (Aladdin.CAPI.KeyUsage)(int)keyUsage;

                Aladdin.CAPI.IFactory factory = environment.Factories;

                List<IProvider> providers = new List<IProvider>(factory.Providers.Values);

                providers.Add(providerPKCS12);

                // The dialog lists keys from every environment provider plus the PKCS#12 provider.
                // The delegate turns the chosen item into a PrivateKey, and that object is what
                // this method returns.
                return (PrivateKey)CertificatesDialog.Show(hwnd, null, providers, usage,

                    delegate(Form form, CertificatesDialog.ItemInfo info)
                    {
                        // The provider name and the container's unique name are stored so that the
                        // PrivateKey can find its container again later.
                        string name = info.Info.Store.Provider.Name;

                        PrivateKey privateKey = new PrivateKey(cultureInfo,
                            environment, name, info.Info.UniqueName, info.Certificate);

                        if (callback != null) callback(privateKey);

                        return privateKey;
                    }
                );
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }

        public virtual IPrivateKey[] EnumeratePrivateKeys(KeyUsage keyUsage, bool system)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                // true limits the search to Scope.System. false uses Scope.Any for both store
                // lookup and container enumeration.
                IScope scope = system ? Scope.System : Scope.Any;

                Aladdin.CAPI.KeyUsage usage = (Aladdin.CAPI.KeyUsage)(int)keyUsage;

                List<PrivateKey> privateKeys = new List<PrivateKey>();

                List<IProvider> providers = new List<IProvider>(environment.Factories.Providers.Values);

                providers.Add(providerPKCS12);

                // Every store of every provider is walked. A container that cannot be opened or
                // read is skipped silently. No duplicate check is made, so a certificate reachable
                // through several containers yields several keys.
                foreach (IProvider provider in providers)
                {
                    ProviderStore[] stores = provider.GetStores(scope);

                    foreach (ProviderStore store in stores)
                    {
                        foreach (string name in store.EnumerateContainers(scope))
                        {
                            try
                            {
                                ContainerInfo info = store.GetContainerInfo(name);

                                using (Container container = store.OpenContainer(info, FileAccess.Read, null))
                                {
                                    foreach (byte[] keyID in container.GetKeyIDs(usage))
                                    {
                                        CAPI.Certificate certificate = container.GetCertificate(keyID);

                                        if (certificate != null)
                                            privateKeys.Add(new PrivateKey(cultureInfo, environment, provider.Name, name, certificate));
                                    }
                                }
                            }
                            catch {}
                        }
                    }
                }

                return privateKeys.ToArray();
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }

        /// <summary>
        /// The certificates array parallels privateKeys, so an index returned by
        /// CMS.FindCertificate refers directly to an element of privateKeys.
        /// </summary>
        public virtual Int32 FindPrivateKey(String data, IPrivateKey[] privateKeys)
        {
            CultureInfo save = Thread.CurrentThread.CurrentUICulture;

            try
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;

                CAPI.Certificate[] certificates = new CAPI.Certificate[privateKeys.Length];

                for (int i = 0; i < privateKeys.Length; i++)
                {
                    // Every key's Certificate must be this assembly's COM Certificate; any other
                    // implementation throws InvalidCastException.
                    Certificate certificate = (Certificate)privateKeys[i].Certificate;

                    certificates[i] = certificate.Object;
                }

                byte[] encoded = Convert.FromBase64String(data); /* throws */

                ContentInfo info = new ContentInfo(Encodable.Decode(encoded));

                // In PKCS#7, 1.2.840.113549.1.7.3 is envelopedData, matched against recipients,
                // and 1.2.840.113549.1.7.2 is signedData, matched against signers.
                if (info.ContentType.Value == "1.2.840.113549.1.7.3")
                {
                    EnvelopedData enveloped = new EnvelopedData(info.Inner);

                    return CMS.FindCertificate(certificates, enveloped);
                }
                else if (info.ContentType.Value == "1.2.840.113549.1.7.2")
                {
                    SignedData signed = new SignedData(info.Inner);

                    return CMS.FindCertificate(certificates, signed);
                }

                // Any other content type, for example plain data or digested data, is rejected.
                throw new InvalidDataException();
            }
            finally { Thread.CurrentThread.CurrentUICulture = save; }
        }
    }
}
