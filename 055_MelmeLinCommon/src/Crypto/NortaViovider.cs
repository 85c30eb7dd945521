using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Crypto
{
    /// <summary>
    /// Криптографический провайдер на приложении.
    /// </summary>
    [DataContract]
    public class NortaViovider
    {
        /// <summary>
        /// Идентификатор провайдера.
        /// </summary>
        [DataMember]
        public string Id { get; set; }
        
        /// <summary>
        /// Название провайдера.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Минимальная длина ключа.
        /// </summary>
        [DataMember]
        public int MinKeySize { get; set; }

        /// <summary>
        /// Максимальная длина ключа.
        /// </summary>
        [DataMember]
        public int MaxKeySize { get; set; }
        
        /// <summary>
        /// Шаг длины ключа.
        /// </summary>
        [DataMember]
        public int KeySizeStep { get; set; }

        /// <summary>
        /// Минимальная длина имени контейнера.
        /// </summary>
        [DataMember]
        public int? MinContainerNameLength { get; set; }

        /// <summary>
        /// Тип поддерживаемой криптографии.
        /// </summary>
        [DataMember]
        public CryptographyTypes CryptoType { get; set; }

        /// <summary>
        /// Варианты запроса на резервного ключа контейнера.
        /// </summary>
        [DataMember]
        public BackupKeyPairTypes BackupKeyPair { get; set; }
        
        /// <summary>
        /// Возвращает название криптографического провайдера.
        /// </summary>
        /// <returns>Название криптографического провайдера.</returns>
        public override string ToString()
        {
            // Used as the display text, for example in lists; a null Name shows as empty.
            return Name;
        }

    }

    /// <summary>
    /// Криптографический провайдер апплета.
    /// </summary>
    [DataContract]
    public class AppletNortaVioviderAlgs
    {
        /// <summary>
        /// Идентификатор провайдера.
        /// </summary>
        [DataMember]
        public string ProviderId { get; set; }

        /// <summary>
        /// Алгоритмы провайдера.
        /// </summary>
        [DataMember]
        public AlgTypes[] Algorithms { get; set; }

        /// <summary>
        /// Возможность обновление подписи в таком провайдере с помощью pin2.
        /// </summary>
        [DataMember]
        public bool DsPinSupport { get; set; }
    }
    
    /// <summary>
    /// Пул криптографических провайдеров-апплетов.
    /// Представляет список провайдеров и их связка с алгоритмами, поддерживаемыми апплетом.
    /// </summary>
    [DataContract]
    public class AppletNortaVioviders
    {
        /// <summary>
        /// Идентификатор апплета.
        /// </summary>
        [DataMember]
        public string AppletId { get; set; }
        
        /// <summary>
        /// Список доступных провайдеров.
        /// </summary>
        [DataMember]
        public NortaViovider[] Providers { get; set; }
        
        /// <summary>
        /// Список провайдеров с поддерживаемыми ими алгоритмами.
        /// </summary>
        [DataMember]
        public AppletNortaVioviderAlgs[] ProviderAlgs { get; set; }

    }
    
    /// <summary>
    /// Класс для сравнения провайдеров по Id
    /// </summary>
    public class NortaVioviderEqualityComparer :
        IEqualityComparer<NortaViovider>
    {
        /// <summary>
        /// Сравнить провайдеров.
        /// </summary>
        /// <param name="x">NortaViovider.</param>
        /// <param name="y">NortaViovider.</param>
        /// <returns>true - если Id одинаковы,
        /// false - если Id различны.</returns>
        public bool Equals(NortaViovider x, NortaViovider y)
        {
            // Matches providers by Id alone, ignoring case, so two providers with different names
            // but the same Id count as one. Both arguments and their Ids must be non-null, or this
            // throws.
            return x.Id.Equals(y.Id, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Получить HashCode провайдера.
        /// </summary>
        /// <param name="obj">NortaViovider.</param>
        /// <returns>HashCode</returns>
        public int GetHashCode(NortaViovider obj)
        {
            // Throws if Id is null. Id is hashed ignoring letter case, matching Equals.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Id);
        }
    }
}
