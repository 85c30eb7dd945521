/*
 * Describes a configuration collection of biometric service entries. Each entry is identified by
 * its Name, and new entries are built already carrying that name.
 */
using System;
using System.Configuration;
using Aladdin.Logging;


namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Конфигурация биометрических сервисов
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigBiometricServicesCollection : ConfigCollectionBase<ConfigBiometricService>
    {
        #region Заголовок

        // Создать заголовок
        public ConfigBiometricServicesCollection() { }

        #endregion
        #region Реализация ConfigCollectionBase<TElement>

        // Получить элемент
        protected override object GetElementKey(ConfigurationElement element) {
            // The Name becomes the collection key, so entries are told apart and looked up by
            // name. An element of any other type fails this cast with InvalidCastException.
            return ((ConfigBiometricService)element).Name;
        }

        // Создать элемент
        protected override ConfigurationElement CreateNewElement(string name) {
            // The name passed in is stored in the new element, so its key is set from the moment
            // it is created.
            return new ConfigBiometricService(name);
        }

        #endregion
    }
}
