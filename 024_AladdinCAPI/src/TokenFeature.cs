using System;

namespace Aladdin.CAPI
{
    /// <summary> Обобщенная реализация свойств токена </summary>
    public class TokenFeature: ITokenFeature
    {
        /// <summary> Конструктор свойтв, позволят присвоить им значения при создании.</summary>
        /// <param name="id">Тип данных свойства.</param>
        /// <param name="displayName">Описание на языке продукта.</param>
        /// <param name="featureType">Тип свойства.</param>
        /// <param name="value">Конкретные значения свойства.</param>
        public TokenFeature(FeatureTypeEnum id, string displayName, Type featureType, object value)
        {
            // All properties have private setters, so an instance is read-only after construction.
            Id = id;
            DisplayName = displayName;
            FeatureType = featureType;
            // Value is stored as an object and is not checked against FeatureType, so a consumer
            // casting Value should verify the type first.
            Value = value;
        }

        /// <summary> Получает Тип данных свойства.</summary>
        public FeatureTypeEnum Id { get; private set; }

        /// <summary> Получает Описание на языке продукта. </summary>
        public String DisplayName { get; private set; }

        /// <summary> Получает Тип свойства.</summary>
        public Type FeatureType { get; private set; }

        /// <summary> Получает Конкретные значения свойства. </summary>
        public object Value { get; private set; }
    }
}
