/*
 * Reads and writes one integer value under a current-user registry key and converts it to and from
 * BaloonMessageLevel. The key path and value name are fixed when the object is built and are
 * shared by both methods.
 */
using System;
using MelmeLin.Common;
using Microsoft.Win32;

namespace MelmeLin.Client.UI
{
    /// <summary>
    /// Уровень показа всплывающих сообщений, хранимый в реестре пользователя (HKCU)
    /// </summary>
    public class ClientBaloonHelper
    {
        private readonly string m_RegistryPath;
        private readonly string m_ValueName;

        public ClientBaloonHelper(string registryPath, string valueName)
        {
            m_RegistryPath = registryPath;
            m_ValueName = valueName;
        }

        /// <summary>
        /// Сохраненный уровень; если значения нет или оно не читается - все сообщения
        /// </summary>
        public BaloonMessageLevel GetCurrentLevel()
        {
            // OpenSubKey opens the key read-only and returns null when it doesn't exist, which
            // leads to the All fallback below.
            using (var key = Registry.CurrentUser.OpenSubKey(m_RegistryPath))
            {
                var value = key == null ? null : key.GetValue(m_ValueName);
                int level;
                // Going through ToString accepts both a DWORD and a numeric string; any integer
                // parses and is cast as is, even one that matches no enum member.
                if (value == null || !int.TryParse(value.ToString(), out level))
                    return BaloonMessageLevel.All;
                return (BaloonMessageLevel)level;
            }
        }

        public void SetCurrentLevel(BaloonMessageLevel level)
        {
            // CreateSubKey opens the key for writing and creates any missing parts of the path.
            using (var key = Registry.CurrentUser.CreateSubKey(m_RegistryPath))
            {
                key.SetValue(m_ValueName, (int)level, RegistryValueKind.DWord);
            }
        }
    }
}
