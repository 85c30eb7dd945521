using System;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    /// <summary>
    /// Ключ.
    /// </summary>
    public class ContainerKey
    {
        /// <summary>
        /// Значение ключа.
        /// </summary>
        public Byte[] Value { get; private set; }

        /// <summary>
        /// Время генерации ключа.
        /// </summary>
        public DateTime GenerationTime { get; private set; }

        /// <summary>
        /// Время истечения срока действия ключа.
        /// </summary>
        public DateTime ExpirationTime { get; private set; }

        internal ContainerKey(NativeKeyBlob nativeKey)
        {
            Value = nativeKey.Value;
            GenerationTime = ConvertToDateTime(nativeKey.GenerationTime);
            ExpirationTime = ConvertToDateTime(nativeKey.ExpirationTime);
        }

        private DateTime ConvertToDateTime(UInt64 time)
        {
            // The 1970 epoch is converted to local time first, so the result is local time. For
            // example, 86400 gives Jan 2 1970 at the local offset.
            DateTime timeStart = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
            return timeStart.AddSeconds(time); 
        }
    }
}
