/*
 * Loads the biometric services listed in configuration and merges the fingerprint readers they
 * report. Each configured name is resolved as a type and created with the shared TokenEnvironment
 * as its only constructor argument.
 */
using System;
using System.Collections.Generic;

namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Биометрические сервисы из конфигурации: имя сервиса - имя класса
    // IBiometricProvider с конструктором от TokenEnvironment
    ////////////////////////////////////////////////////////////////////////////
    public class BiometricProvider : IBiometricProvider
    {
        private TokenEnvironment m_TokenEnvironment;
        private List<IBiometricProvider> m_Services = new List<IBiometricProvider>();

        public BiometricProvider(TokenEnvironment environment, ConfigBiometricServicesCollection services)
        {
            // The environment must be stored before AddServices runs, because every service
            // constructor receives m_TokenEnvironment.
            m_TokenEnvironment = environment; AddServices(services);
        }

        // добавить сервисы
        public void AddServices(ConfigBiometricServicesCollection services)
        {
            foreach (ConfigBiometricService service in services)
            {
                // With throwOnError set to true, an unknown type name throws here. When called
                // from the constructor, this aborts construction. On a later call, services added
                // before the bad entry stay in the list.
                Type type = Type.GetType(service.Name, true);

                // A type that does not implement IBiometricProvider fails this cast with
                // InvalidCastException.
                m_Services.Add((IBiometricProvider)Activator.CreateInstance(type, m_TokenEnvironment));
            }
        }

        // перечислить считыватели всех сервисов
        public IFPReader[] EnumAvailableReaders()
        {
            List<IFPReader> readers = new List<IFPReader>();

            // Readers are concatenated in service load order. No duplicates are removed, and zero
            // services yield an empty array.
            foreach (IBiometricProvider service in m_Services) readers.AddRange(service.EnumAvailableReaders());

            return readers.ToArray();
        }
    }
}
