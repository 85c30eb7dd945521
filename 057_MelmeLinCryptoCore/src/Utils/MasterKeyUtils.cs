/*
 * Forwards master-key operations to Cryptography.Utils.MasterKeyUtils, turning this library's
 * wrapper types into native ones on the way in and back on the way out. CryptoPlugin becomes
 * NativeCryptoPlugin, ClientNortaViovider becomes NativeProvider and ClientKey becomes NativeKey.
 * Keyed dictionaries are rebuilt under the same Guid keys. Native keys that come back are wrapped
 * in new ClientKey objects, and a null native result gives a null out value. Some methods check
 * their arguments before the call and others leave that to the native layer.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common.Interfaces;
using MelmeLin.CryptoCore.Model;
using System.Linq;
namespace MelmeLin.CryptoCore.Utils
{
    public static class MasterKeyUtils
    {
        /// <summary>
        /// Extension method that passes the data straight through to the native serializer.
        /// </summary>
        public static byte[] ToBinary(this SubMasterKeyData subMasterKeyData)
        {
            return Cryptography.Utils.MasterKeyUtils.ToBinary(subMasterKeyData);
        }
        public static SubMasterKeyData CreateSubMasterKeyDataFromBinary(byte[] binaryData)
        {
           // The bytes go unchanged to the native parser, which decides how bad input is handled.
           return Cryptography.Utils.MasterKeyUtils.CreateSubMasterKeyDataFromBinary(binaryData);
        }
        public static byte[] ToBinary(this CompositeMasterKeyData compositeMasterKeyData)
        {
            return Cryptography.Utils.MasterKeyUtils.ToBinary(compositeMasterKeyData);         
        }
        public static CompositeMasterKeyData CreateCompositeMasterKeyDataFromBinary(byte[] binaryData)
        {
            return Cryptography.Utils.MasterKeyUtils.CreateCompositeMasterKeyDataFromBinary(binaryData);
        }
        public static void GenerateMasterKey(
                Dictionary<Guid, CryptoPlugin> plugins,
                CryptoSetting[] cryptoSettings,
                out Dictionary<Guid, SubMasterKey> subMasterKeys,
                out SubMasterKeyData[] subMasterKeysData)
        {
            // Each CryptoPlugin is replaced by its NativeCryptoPlugin under the same Guid. A null
            // dictionary or a null plugin value throws during this conversion, before the native
            // call. Both out values come straight from the native call.
            Cryptography.Utils.MasterKeyUtils.GenerateMasterKey(plugins.ToDictionary(k=>k.Key,v=>v.Value.NativeCryptoPlugin), cryptoSettings, out subMasterKeys, out subMasterKeysData);
        }
        public static CompositeMasterKeyData CreateCompostiteMasterKeyData(
                                            CryptoPlugin cryptoPlugin,
                                            CryptoSetting cryptoSetting, 
                                            byte[] certBlob,
                                            IEnumerable<SubMasterKeyData> subMasterKeysData)
        {
            byte[] interKeyBlobByPassword;
            // Convenience overload: it passes a null password and drops the password-encrypted
            // blob the full overload returns.
            return CreateCompostiteMasterKeyData(cryptoPlugin,
                                                cryptoSetting,
                                                certBlob,
                                                subMasterKeysData,
                                                null,
                                                out interKeyBlobByPassword);
        }

        public static CompositeMasterKeyData CreateCompostiteMasterKeyData(
                                            CryptoPlugin cryptoPlugin,
                                            CryptoSetting cryptoSetting,
                                            byte[] certBlob,
                                            IEnumerable<SubMasterKeyData> subMasterKeysData,
                                            string interKeyPassword,
                                            out byte[] interKeyBlobByPassword)
        {
            // There is no null check here, so a null cryptoPlugin throws a NullReferenceException
            // when NativeCryptoPlugin is read.
            return Cryptography.Utils.MasterKeyUtils.CreateCompostiteMasterKeyData(cryptoPlugin.NativeCryptoPlugin,
                                                                                   cryptoSetting,
                                                                                   certBlob,
                                                                                   subMasterKeysData,
                                                                                   interKeyPassword,
                                                                                   out interKeyBlobByPassword);
        }

        public static void UnpackMasterKeys(
                                        ServerNortaViovider extSrvProvider, 
                                        ClientNortaViovider extCliProvider,
                                        Dictionary<Guid, ClientNortaViovider> cliProviders,
                                        ulong keyHandle,
                                        List<byte[]> subKeysBlob,
                                        out Dictionary<Guid, ClientKey> masterKeys)
        {
            // Preset so the caller gets null when the native call yields no keys.
            masterKeys = null;
            // Rebuilds the provider map with native providers under the same Guids. For example,
            // {G1: p1} becomes {G1: p1.NativeProvider}.
            var cliproviders = cliProviders.ToDictionary(k => k.Key, v=>v.Value.NativeProvider);
            Dictionary<Guid, Cryptography.ClientKey> outMasterKeys = null;
            Cryptography.Utils.MasterKeyUtils.UnpackMasterKeys(extSrvProvider.NativeProvider, extCliProvider.NativeProvider, cliproviders, keyHandle, subKeysBlob, out outMasterKeys);
            if (outMasterKeys!=null)
            {
                // Wraps each native key under its Guid. For example, {G1: k1, G2: k2} becomes {G1:
                // ClientKey(k1), G2: ClientKey(k2)}.
                masterKeys = outMasterKeys.ToDictionary(k => k.Key, v => new ClientKey(v.Value));
            }
        }

        public static void UnpackMasterKeys(Dictionary<Guid, ClientNortaViovider> cliProviders,
                                            byte[] keyBlob,
                                            out Dictionary<Guid, ClientKey> masterKeys)
        {
            // Variant without a password: it forwards null as the password to the full overload.
            UnpackMasterKeys(cliProviders, keyBlob, null, out masterKeys);
        }
        public static void UnpackMasterKeys(  Dictionary<Guid, ClientNortaViovider> cliProviders,
                                            byte[] keyBlob,
                                            string password,
                                            out Dictionary<Guid, ClientKey> masterKeys)
        {
            // Unlike the server-based overload, this one unpacks from a single blob with client
            // providers only. The out value stays null if nothing comes back.
            masterKeys = null;
            var cliproviders = cliProviders.ToDictionary(k => k.Key, v => v.Value.NativeProvider);
            Dictionary<Guid, Cryptography.ClientKey> outMasterKeys = null;
            Cryptography.Utils.MasterKeyUtils.UnpackMasterKeys(cliproviders, keyBlob, password, out outMasterKeys);
            if (outMasterKeys != null)
            {
                masterKeys = outMasterKeys.ToDictionary(k => k.Key, v => new ClientKey(v.Value));
            }
        }

        public static void CheckMasterKeys(
                        Dictionary<Guid, ClientNortaViovider> cliProviders,
                        Dictionary<Guid, ClientKey> masterKeys,
                        SubMasterKey[] subMasterKeys)
        {
            // Both dictionaries are unwrapped under their Guids, while subMasterKeys goes through
            // as is. The method returns nothing, so any failure reported by the native check
            // reaches the caller unchanged.
            var cliproviders = cliProviders.ToDictionary(k => k.Key, v => v.Value.NativeProvider);
            var mkeys = masterKeys.ToDictionary(k=>k.Key,v=>v.Value.NativeKey);
            Cryptography.Utils.MasterKeyUtils.CheckMasterKeys(cliproviders, mkeys, subMasterKeys);
            
        }

        public static void UnpackOldMasterKey(
                                    ServerNortaViovider extSrvProvider, 
                                    ClientNortaViovider extCliProvider,
                                    Dictionary<Guid, ClientNortaViovider> cliProviders,
                                    Guid certProviderId,
                                    ulong keyHandle,
                                    out ClientKey masterKey)
        {
            // All three provider arguments are checked up front, since each is read for its
            // NativeProvider below.
            if (extSrvProvider == null)
                throw new ArgumentNullException("extSrvProvider");

            if (extCliProvider == null)
                throw new ArgumentNullException("extCliProvider");

            if (cliProviders == null)
                throw new ArgumentNullException("cliProviders");

            // Assigned only after the checks pass, and left null when the native call yields no
            // key.
            masterKey = null;

            var cliproviders = cliProviders.ToDictionary(k => k.Key, v => v.Value.NativeProvider);
            Cryptography.ClientKey outmKey = null;
            // certProviderId and keyHandle go through unchanged. Only the providers are unwrapped.
            Cryptography.Utils.MasterKeyUtils.UnpackOldMasterKey(extSrvProvider.NativeProvider,
                                                                 extCliProvider.NativeProvider,
                                                                 cliproviders,
                                                                 certProviderId,
                                                                 keyHandle,
                                                                 out outmKey);
            if (outmKey != null)
            {
                // The single native key is wrapped the same way the dictionary overloads wrap
                // theirs.
                masterKey = new ClientKey(outmKey);
            }


        }

        /// <summary>
        /// Sends the key blob through the given transport and returns the handle the native call
        /// assigns to keyHandle.
        /// </summary>
        public static void SendClientKeyToServer(CryptoPlugin certPlugin, ICryptoTransport nortaVioxy, byte[] keyBlob, string certThumbprint, string pin, out ulong keyHandle)
        {
            if (certPlugin == null)
                throw new ArgumentNullException("certPlugin");

            if (nortaVioxy == null)
                throw new ArgumentNullException("nortaVioxy");

            if (keyBlob == null)
                throw new ArgumentNullException("keyBlob");

            // An empty thumbprint is rejected with the same ArgumentNullException as a null one.
            // pin is not checked and may be null.
            if (string.IsNullOrEmpty(certThumbprint))
                throw new ArgumentNullException("certThumbprint");


            Cryptography.Utils.MasterKeyUtils.SendClientKeyToServer(certPlugin.NativeCryptoPlugin, nortaVioxy, keyBlob, certThumbprint, pin,  out  keyHandle);
        }
        /// <summary>
        /// Returns the key blob encrypted again under password through the out value.
        /// </summary>
        public static void RecryptMasterKeyCryptoCopyByPassword(CryptoPlugin cryptoPlugin , Guid certProviderId, byte[] keyBlob, string certThumbprint, string password, string autoPin, out byte[] recryptedMasterKeyBlob)
        {
            if (cryptoPlugin == null)
                throw new ArgumentNullException("cryptoPlugin");

            if (keyBlob == null)
                throw new ArgumentNullException("keyBlob");

            // certThumbprint and password must both be non-empty, and both failures throw
            // ArgumentNullException. autoPin is not checked.
            if (string.IsNullOrEmpty(certThumbprint))
                throw new ArgumentNullException("certThumbprint");

            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");

            

            Cryptography.Utils.MasterKeyUtils.RecryptMasterKeyCryptoCopyByPassword(cryptoPlugin.NativeCryptoPlugin, certProviderId, keyBlob, certThumbprint, password, autoPin, out recryptedMasterKeyBlob);
        }

        /// <summary>
        /// Builds sub-master-key data for the given keys with the provider's native implementation.
        /// </summary>
        public static void CreateSubMasterKeysData(
                            ClientNortaViovider clientNortaViovider, 
                            Dictionary<Guid,ClientKey> masterKeys, 
                            out SubMasterKeyData[] subMasterKeysData)
        {
            if (clientNortaViovider == null)
                throw new ArgumentNullException("clientNortaViovider");

            if (masterKeys == null)
                throw new ArgumentNullException("masterKeys");

            // Rebuilds the key map with native keys under the same Guids. A null key value throws
            // here.
            var mKeys = masterKeys.ToDictionary(k => k.Key, v => v.Value.NativeKey);
            Cryptography.Utils.MasterKeyUtils.CreateSubMasterKeysData(clientNortaViovider.NativeProvider, mKeys, out subMasterKeysData);

        }

    }
}
