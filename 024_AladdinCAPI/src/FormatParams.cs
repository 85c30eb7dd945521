using System;
using System.Collections.Generic;
using Aladdin.CAPI.SCard.Localization;

namespace Aladdin.CAPI
{
    /// <summary> Класс, описывающий параметр форматирования приложения .</summary>
    public abstract class FormatParams
        : IEnumerable<AppletFormatParam>
    {
        #region constructor

        /// <summary> Конструктор класа FormatParams. </summary>
        protected FormatParams() { }

        #endregion

        #region public methods

        /// <summary> Добавляет установки параметра. </summary>
        /// <param name="value">Значения, которые добавляют в контейнер</param>
        protected void Add(AppletFormatParam value)
        {
            // Dictionary.Add throws ArgumentException when a parameter with the same Id is already
            // present, and ArgumentNullException for a null Id, so each Id can be registered only
            // once.
            this.m_params.Add(value.Id, value);
        }

        /// <summary> Добавляет или изменяет параметр с указанным id в контейтнере параметров.</summary>
        /// <param name="id">Id параметра</param>
        public AppletFormatParam this[string id]
        {
            get { return this.getParam(id); }
            set { this.setParam(id, value); }
        }

        /// <summary> Возвращает элемент с указанным id.</summary>
        /// <param name="Id">Ключ элемента</param>
        public AppletFormatParam getParam(string Id)
        {
            try
            {
                // A missing key is rethrown as ArgumentException with a localized message, so
                // callers see one exception type for unknown ids. A null Id is not caught and
                // still raises ArgumentNullException.
                return this.m_params[Id];
            }
            catch (KeyNotFoundException)
            {
                throw new ArgumentException(Message.E_INVALID_PARAMETER_ID);
            }
        }

        /// <summary> Задает элемент с указанным id.</summary>
        /// <param name="id">Ключ элемента.</param>
        /// <param name="param">Параметры форматирования приложения.</param>
        public void setParam(string id, AppletFormatParam param)
        {
            try
            {
                // Assigning through the dictionary indexer adds an entry when id is absent and
                // replaces it otherwise.
                this.m_params[id] = param;
            }
            catch (KeyNotFoundException)
            {
                throw new ArgumentException(Message.E_INVALID_PARAMETER_ID);
            }
        }
        #endregion

        #region IEnumerable<AppletFormatParam> Members

        /// <summary> Осуществляет перебор параметров. </summary>
        /// <returns>Перечислитель.</returns>
        IEnumerator<AppletFormatParam> IEnumerable<AppletFormatParam>.GetEnumerator()
        {
            // The enumeration yields values only, without ids. Dictionary does not promise any
            // order, so callers must not rely on registration order.
            return this.m_params.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary> Осуществляет перебор параметров. </summary>
        /// <returns>Перечислитель.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.m_params.Values.GetEnumerator();
        }

        #endregion

        #region protected variables

        /// <summary> Csловарь ключа(id параметра)/значение(параметры). </summary>
        protected Dictionary<string, AppletFormatParam> m_params
            = new Dictionary<string, AppletFormatParam>(0);

        #endregion
    }
}
