/*
 * Packs a byte payload and its password into one array behind fixed marker bytes, and reads it
 * back. Input without that marker is taken as older raw data and paired with a built-in legacy
 * password.
 */
using System;
using System.IO;
using System.Linq;
using SYRERIX.Common;

namespace Aladdin.EMS.Common
{
    public class KeysBackup
    {
        private static string LegacyBackupPassword = "<legacy-backup-password>";
        private static readonly byte[] MagicBytes = MelmeLin.Common.Helpers.GetBytes("KeysBackup_00");

        public byte[] Data;
        public string Password;

        public static byte[] Serialize(byte[] data, string password)
        {
            return Serialize(new KeysBackup { Data = data, Password = password });
        }

        /// <summary>
        /// Layout after the marker: the password as a BinaryWriter length-prefixed string, the data
        /// length as a 4-byte int, then the data bytes.
        /// </summary>
        public static byte[] Serialize(KeysBackup keysBackup)
        {
            Helpers.CheckNull(keysBackup, "keysBackup");
            Helpers.CheckNull(keysBackup.Data, "keysBackup.Data");
            Helpers.CheckNull(keysBackup.Password, "keysBackup.Password");

            byte[] result;
            using (var memoryStream = new MemoryStream())
            using (var bw = new BinaryWriter(memoryStream))
            {
                bw.Write(keysBackup.Password);
                bw.Write(keysBackup.Data.Length);
                bw.Write(keysBackup.Data);

                result = memoryStream.ToArray();
            }

            // Puts the marker first; e.g. password "pw" with 3 data bytes gives a 10-byte body (1
            // length byte, 2 chars, 4-byte int, 3 bytes), plus the marker length.
            var newData = new byte[result.Length + MagicBytes.Length];
            System.Buffer.BlockCopy(MagicBytes, 0, newData, 0, MagicBytes.Length);
            System.Buffer.BlockCopy(result, 0, newData, MagicBytes.Length, result.Length);
            return newData;
        }

        public static KeysBackup Deserialize(byte[] data)
        {
            // Null or empty input returns empty Data with the legacy password, not an error.
            KeysBackup result = new KeysBackup { Data = new byte[0], Password = LegacyBackupPassword };

            if (data == null || data.Length == 0)
            {
                return result;
            }
            if (data.Length < MagicBytes.Length)
            {
                return LegacyDeserialize(data);
            }

            // Input shorter than the marker, or not starting with it, is returned whole as Data.
            if (!data.Take(MagicBytes.Length).SequenceEqual(MagicBytes))
            {
                return LegacyDeserialize(data);
            }

            using (var memoryStream = new MemoryStream(data.Skip(MagicBytes.Length).ToArray()))
            using (var br = new BinaryReader(memoryStream))
            {
                result.Password = br.ReadString();
                var size = br.ReadInt32();
                // ReadBytes returns fewer than size bytes when the input ends early, without
                // throwing.
                result.Data = br.ReadBytes(size);
            }
            return result;
        }

        private static KeysBackup LegacyDeserialize(byte[] data)
        {
            return new KeysBackup { Data = data, Password = LegacyBackupPassword };
        }
    }
}
