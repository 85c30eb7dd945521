using System.Collections.Generic;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    /// <summary>
    /// Класс, хранящий информацию из контейнера.
    /// </summary>
    public class ContainerData
    {
        internal ContainerData(ContainerTemplate template, Dictionary<KeyTypeEnum, ContainerKey> keys)
        {
            Template = template;
            // The dictionary is stored by reference, so changes made by the caller are visible
            // here.
            Keys = keys;
        }

        /// <summary>
        /// Данные из шаблона.
        /// </summary>
        public ContainerTemplate Template { get; internal set; }

        /// <summary>
        /// Ключи из контейнера.
        /// </summary>
        public Dictionary<KeyTypeEnum, ContainerKey> Keys { get; internal set; }
    }
}
