using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Базовая коллекция элементов конфигурации
    ////////////////////////////////////////////////////////////////////////////
    public abstract class ConfigCollectionBase<TElement> : ConfigurationElementCollection, IEnumerable<TElement>
        where TElement : ConfigurationElement
    {
        // получить элемент по ключу (null при отсутствии)
        public new TElement this[string key] { get { return (TElement)BaseGet(key); } }

        // создать элемент без имени
        protected override ConfigurationElement CreateNewElement() { return CreateNewElement(String.Empty); }

        // создать элемент по имени
        protected abstract override ConfigurationElement CreateNewElement(string name);

        // перечислить элементы
        public new IEnumerator<TElement> GetEnumerator()
        {
            foreach (ConfigurationElement element in (IEnumerable)this) yield return (TElement)element;
        }
    }
}
