/*
 * Round-trips composite and sub master key data through their binary form and checks what rejects
 * bad input. Sub keys are serialized on their own and kept as byte arrays inside the composite.
 * Parse failures map to distinct error IDs, and password decryption needs the plug-in that
 * encrypted the data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.DataObject;
using MelmeLin.Cryptography;
using MelmeLin.Cryptography.Utils;
using Xunit;

namespace MelmeLin.Cryptography.Tests
{
    public class MasterKeyTests
    {
        [Fact]
        public void CompositeMasterKeyKeepsItsSubKeysExceptEmptyOnes()
        {
            Guid providerId = Guid.NewGuid();
            // The sub key is turned into bytes first; the composite stores sub keys only in this
            // serialized form.
            byte[] subKey = new SubMasterKeyData { KeyBlob = new byte[] { 1, 2, 3 }, Password = "pass", ProviderId = providerId }.ToBinary();
            CompositeMasterKeyData data = new CompositeMasterKeyData
            {
                Version = new Version(3, 7), IntermediateKeyBlob = new byte[] { 9 }, IntermediateKeyProviderId = providerId,
                SubKeys = new List<byte[]> { subKey, new byte[0] }
            };

            CompositeMasterKeyData read = MasterKeyUtils.CreateCompositeMasterKeyDataFromBinary(data.ToBinary());

            Assert.Equal(new Version(3, 7), read.Version);
            // Password was never set on the composite, and it reads back as an empty string, not
            // null.
            Assert.Equal(string.Empty, read.Password);
            Assert.Equal(providerId, read.IntermediateKeyProviderId);
            // Assert.Single proves the empty entry was dropped; the remaining bytes are then
            // parsed as a sub key of their own.
            SubMasterKeyData sub = MasterKeyUtils.CreateSubMasterKeyDataFromBinary(Assert.Single(read.SubKeys));
            Assert.Equal(new byte[] { 1, 2, 3 }, sub.KeyBlob);
            Assert.Equal("pass", sub.Password);
            Assert.Equal(providerId, sub.ProviderId);
        }

        [Fact]
        public void BrokenMasterKeyDataIsRefused()
        {
            // An unclosed root element is not well-formed XML, which gives the invalid-data ID
            // rather than the utils error.
            EAPException notXml = Assert.Throws<EAPException>(() => MasterKeyUtils.CreateCompositeMasterKeyDataFromBinary(Encoding.UTF8.GetBytes("<CompositeMasterKey>")));
            Assert.Equal(EAPException.E_EAP_MASTER_KEY_INVALID_DATA, notXml.ID);

            // a sub key without its provider
            EAPException noProvider = Assert.Throws<EAPException>(() => MasterKeyUtils.CreateSubMasterKeyDataFromBinary(Encoding.UTF8.GetBytes("<SubMasterKeyData><KeyBlob /><Password /></SubMasterKeyData>")));
            Assert.Equal(EAPException.E_EAP_MASTER_KEY_UTILS_ERROR, noProvider.ID);
            Assert.StartsWith("I_CRYPTO_SUBMASTER_KEY_CONSTRUCT_ERROR", noProvider.Message);
        }

        [Fact]
        public void DataEncryptedByPasswordNeedsThePluginThatEncryptedIt()
        {
            Guid providerId = Guid.NewGuid();
            // The cipher names a provider id that no plug-in in the empty dictionary below has.
            byte[] cipher = new EncryptedData { DataBlob = new byte[] { 1 }, KeyBlob = new byte[] { 2 }, ProviderId = providerId }.ToBinary();

            EAPException e = Assert.Throws<EAPException>(() => DataUtils.DecryptDataByPassword(new Dictionary<Guid, CryptoPlugin>(), "pass", cipher));

            Assert.Equal(EAPException.E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR, e.ID);
            Assert.StartsWith("I_CRYPTO_PLUGIN_NOT_FOUND", e.Message);
        }
    }
}
