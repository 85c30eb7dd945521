/*
 * Lets callers encrypt and decrypt with CryptoCore model objects by forwarding each call to
 * Cryptography.Utils.DataUtils. Each ClientKey is replaced by its NativeKey, and each plugin
 * dictionary value by its NativeCryptoPlugin, before the call. ToBinary is an extension method
 * that passes the EncryptedData through unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using MelmeLin.Common.DataObject;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common.Crypto;
using MelmeLin.Cryptography.Utils;
using MelmeLin.CryptoCore.Model;

// ReSharper disable once CheckNamespace
namespace MelmeLin.CryptoCore.Utils
{
    public static class DataUtils
    {
        public static byte[] Encrypt(byte[] plainBytes, ClientKey clientKey, int cryptoBufferSize)
        {
            // A null clientKey throws NullReferenceException here, before any encryption starts.
            return Cryptography.Utils.DataUtils.Encrypt(plainBytes, clientKey.NativeKey, cryptoBufferSize);
        }

        public static byte[] Decrypt(byte[] cipherBytes, ClientKey clientKey)
        {
            return Cryptography.Utils.DataUtils.Decrypt(cipherBytes, clientKey.NativeKey);
        }

        public static byte[] ToBinary(this EncryptedData encryptedData)
        {
            return Cryptography.Utils.DataUtils.ToBinary(encryptedData);
        }

        public static byte[] EncryptDataByPassword(Dictionary<Guid, CryptoPlugin> plugins, 
            CryptoSetting cryptoSetting, string password, 
            int cryptoBufferSize, byte[] plainBytes)
        {
            // A new dictionary is built on each call, keeping the same Guid keys. The keys are
            // already unique, so ToDictionary cannot throw on duplicates, and the caller's
            // dictionary is left untouched.
            return Cryptography.Utils.DataUtils.EncryptDataByPassword(plugins.ToDictionary(k => k.Key, v => v.Value.NativeCryptoPlugin),
                cryptoSetting, password, cryptoBufferSize, plainBytes);
        }

        public static byte[] DecryptDataByPassword(Dictionary<Guid, CryptoPlugin> plugins, 
            string password, byte[] cipherBytes)
        {
            // The same conversion as in EncryptDataByPassword. Each value is unwrapped, so a null
            // CryptoPlugin value throws while the dictionary is being built.
            return Cryptography.Utils.DataUtils.DecryptDataByPassword(plugins.ToDictionary(k => k.Key, v => v.Value.NativeCryptoPlugin),
                password, cipherBytes);
        }
    }
}
