/*
 * Collects the data for one audit event: its type, category, message type, target user, positional
 * string arguments and named key/value event data. Arguments grow by one element per AddArg call.
 * Named data lives in a dictionary that is created on first use and turned into a new Parameters
 * XML element each time EventData is read. AddArgWithEventData writes one value to both stores.
 * SetEmptyEventData drops the dictionary, so EventData returns null again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using MelmeLin.Admin.Interfaces;
using SYRERIX.Common;

namespace MelmeLin.Interfaces
{
    public class AuditContext
    {
        #region Public properties

        public EventType EventType = EventType.Info;

        /// <summary>
        /// Casts the enum to its underlying integer, so it always follows the current EventType
        /// field.
        /// </summary>
        public int EventTypeId
        {
            get
            {
                return (int)EventType;
            }
        }

        public int TargetUserId { get; set; }

        public int EventMessageTypeId;
        public string Category;
        public string[] Args;
        public string Error;

        public Admin.Interfaces.DataObject.User TargetUser { get; set; }

        public XElement EventData
        {
            get
            {
                if (_eventData == null)    //если лог ничем не пополняли
                    return null;    //то возвращаем null
                var xResult = new XElement("Parameters");    //корневой элемент

                if (! _eventData.Any())    //если лог был пополнен, но сама коллекция пуста
                    return xResult;

                // Keys become element names, so each key must be a valid XML name or the XElement
                // constructor throws; e.g. entry ("UserId", "5") yields <UserId>5</UserId>.
                foreach (var item in _eventData)    //если коллекция не пуста
                    xResult.Add(new XElement(item.Key, item.Value));
                return xResult;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Null until the first AddEventData call; whether it is null or empty decides what
        /// EventData returns.
        /// </summary>
        private Dictionary<string, string> _eventData;

        #endregion

        #region public methods

        public void AddArg(string arg)
        {
            if(Args == null)
            {
                Args = new[] { arg };
            }
            else
            {
                // Each call copies the array into one a slot longer; e.g. Args ["a"] plus "b"
                // becomes a new two-element array with "b" at index 1.
                Array.Resize(ref Args, Args.Length + 1);

                Args[Args.Length - 1] = arg;
            }
        }

        public void AddEventData(string name, string value)
        {
            Helpers.CheckNullOrEmpty(name, "Name");
            if (_eventData == null)
                _eventData = new Dictionary<string, string>();
            // A repeated name overwrites the earlier value, and a null value is stored as an empty
            // string.
            _eventData[name] = value ?? string.Empty;
        }

        public void AddEventData(string name, object value)
        {
            Helpers.CheckNullOrEmpty(name, "Name");
            // Objects are flattened with ToString, e.g. 42 becomes "42"; the string overload then
            // does the storing.
            var val = value == null ? string.Empty : value.ToString();
            AddEventData(name, val);
        }

        public void AddArgWithEventData(string name, string value)
        {
            Helpers.CheckNullOrEmpty(name, "Name");
            // Unlike AddEventData, this rejects a null value here, before either store is touched.
            Helpers.CheckNull(value, "Value");
            AddEventData(name, value);
            AddArg(value);
        }

        public void SetEmptyEventData()
        {
            _eventData = null;
        }
        #endregion
    }
}
