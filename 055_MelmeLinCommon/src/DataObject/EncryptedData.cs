using System;

namespace MelmeLin.Common.DataObject
{
    /// <summary>
    /// Data encrypted under a one-time key, with that key exported under a password and the crypto
    /// plug-in that made it (MelmeLin.Cryptography.Utils.DataUtils stores it as XML text).
    /// </summary>
    [Serializable]
    public class EncryptedData
    {
        public byte[] DataBlob { get; set; }

        public byte[] KeyBlob { get; set; }

        public Guid ProviderId { get; set; }
    }
}
