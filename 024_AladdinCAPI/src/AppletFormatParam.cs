/*
 * Holds one named applet formatting parameter as text, together with a type tag, a default and a
 * min/max pair. It converts that text on demand into the byte, integer, boolean, string or
 * byte-array value a caller needs. The Value property falls back to the default when no value has
 * been set. hasValue and hasDefaultValue decide whether each writeValue overload fills its ref
 * argument and returns true, or leaves it untouched and returns false. Typed setters such as
 * ValueAsInt store the number's text, so every later read parses it again.
 */
using System;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    /// <summary>
    ///     Class stores parameter of formating applet   
    /// </summary>
    public class AppletFormatParam
    {
        [Public]
        public AppletFormatParam(string id, AppletFormatParamType paramType, string defaultValue, string value, string description)
        {
            Id = id;
            ParamType = paramType;
            DefaultValue = defaultValue;
            Value = value;
            Description = description;
        }

        /// <summary>
        /// Min and Max are only stored, exposed and printed by ToString; nothing in this class
        /// checks Value against them.
        /// </summary>
        [Public]
        public AppletFormatParam(string id, AppletFormatParamType paramType, string defaultValue, string value, string description, int min, int max)
            : this(id, paramType, defaultValue, value, description)
        {
            m_Max = max;
            m_Min = min;
        }

        #region Methods
        /// <summary>
        /// Validate value</summary>
        /// <param name="error"> ref </param>
        public bool Validate(ref string error)
        {
            return true;
        }

        /// <summary>
        /// Reads Value, so a parameter with no value still counts as having one when its default is
        /// set. For Int and Byte the text must parse as an int, and for Boolean as a bool; "abc" on
        /// an Int parameter gives false, while any non-null text passes for other types.
        /// </summary>
        public bool hasValue()
        {
            if (Value != null)
            {
                if (ParamType == AppletFormatParamType.Int || ParamType == AppletFormatParamType.Byte)
                {
                    int val = 0;
                    return int.TryParse(Value, out val);
                }
                else
                    if (ParamType == AppletFormatParamType.Boolean)
                    {
                        bool val = false;
                        return bool.TryParse(Value, out val);
                    }
                    else
                        return true;

            }
            return false;
        }

        public bool hasDefaultValue()
        {
            if (DefaultValue != null)
                return true;
            return false;
        }
        
        /// <summary>
        /// When only the default is set, Value already returns it, so the conversion reads the
        /// default. A number outside 0..255, such as 300, makes Convert.ToByte throw
        /// OverflowException. A type other than Byte, Int or Boolean leaves val unchanged but still
        /// returns true.
        /// </summary>
        public bool writeValue(ref byte val)
        {
            // A Byte type is written from its integer value, the same as an Int type.
            if (hasValue() || hasDefaultValue())
            {
                switch (ParamType)
                {
                    case AppletFormatParamType.Byte:
                    case AppletFormatParamType.Int:
                        val = Convert.ToByte(ValueAsInt);
                        break;
                    case AppletFormatParamType.Boolean:
                        val = Convert.ToByte(ValueAsBoolean ? 1 : 0);
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tries the parsed value first and the raw default second. Because Value already falls
        /// back to the default, the second branch runs only when that text failed the parse in
        /// hasValue. A negative number such as "-1" passes hasValue but makes Convert.ToUInt32
        /// throw OverflowException.
        /// </summary>
        public bool writeValue(ref uint val)
        {
            if (hasValue())
            {
                val = Convert.ToUInt32(ValueAsInt);
                return true;
            }
            
            if (hasDefaultValue())
            {
                val = Convert.ToUInt32(DefaultValue);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Value is encoded as UTF-8, so with no value set the default's bytes are written; "AB"
        /// gives the two bytes 0x41 0x42.
        /// </summary>
        public bool writeValue(ref byte[] val)
        {
            if (hasValue() || hasDefaultValue())
            {
                val = System.Text.Encoding.UTF8.GetBytes(Value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the text unparsed, with Value supplying the default when no value is set.
        /// </summary>
        public bool writeValue(ref string val)
        {
            if (hasValue() || hasDefaultValue())
            {
                val = Value;
                return true;
            }
            return false;
        }

        public bool writeValue(ref int val)
        {
            if (hasValue())
            {
                val = Convert.ToInt32(ValueAsInt);
                return true;
            }
            else
            if (hasDefaultValue())
            {
                val = Convert.ToInt32(DefaultValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same order as the uint overload; Convert.ToInt16 throws OverflowException
        /// outside -32768..32767, for example for 40000.
        /// </summary>
        public bool writeValue(ref short val)
        {
            if (hasValue())
            {
                val = Convert.ToInt16(ValueAsInt);
                return true;
            }
            
            if (hasDefaultValue())
            {
                val = Convert.ToInt16(DefaultValue);
                return true;
            }

            return false;
        }        
        /// <summary>
        /// For a Boolean parameter, hasValue has already checked that the text parses as a bool.
        /// For other types, text such as "1" makes Convert.ToBoolean throw FormatException.
        /// </summary>
        public bool writeValue(ref bool val)
        {
            if (hasValue())
            {
                val = ValueAsBoolean;
                return true;
            }
            if (hasDefaultValue())
            {
                val = Convert.ToBoolean(DefaultValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prints both the raw field and the Value property, so an unset value shows as empty text
        /// beside the default it resolves to.
        /// </summary>
        public override string ToString()
        {
            return string.Format("id: {0}, paramType: {1}, value: {2}, Value: {3}, defaultValue: {4}, description: {5}, min/max: {6}/{7}", id, paramType.ToString(), value, Value,  defaultValue, description, m_Min, m_Max);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Parameter ID 
        /// </summary>
        public string Id { get 
        {
            return id;
        } 
        set 
        { 
            id = value; 
        } 
        }

        /// <summary>
        ///  Parameter description
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Setting null clears the explicit value, so later reads return the default again.
        /// </summary>
        public string Value
        {
            get
            {
                if (value == null)
                    return defaultValue;
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// The getter parses the current text on each read and returns 0 when both value and
        /// default are null. The setter replaces only the explicit value, never the default.
        /// </summary>
        public int ValueAsInt
        {
            get
            {
                return Convert.ToInt32(Value);
            }
            set
            {
                this.value = value.ToString();
            }
        }

        public uint ValueAsUInt
        {
            get
            {
                return Convert.ToUInt32(Value);
            }
            set
            {
                this.value = value.ToString();
            }
        }

        /// <summary>
        /// Convert.ToBoolean gives false when both value and default are null and throws
        /// FormatException for any text other than true or false in any letter case.
        /// </summary>
        public bool ValueAsBoolean
        {
            get
            {
                return Convert.ToBoolean(Value);
            }
            set
            {
                this.value = value.ToString();
            }
        }

        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        public AppletFormatParamType ParamType
        {
            get
            {
                return paramType;
            }
            set
            {
                paramType = value;
            }
        }

        public int Min
        {
            get
            {
                return m_Min;
            }
            set
            {
                m_Min = value;
            }
        }

        public int Max
        {
            get
            {
                return m_Max;
            }
            set
            {
                m_Max = value;
            }
        }

        #endregion

        #region Private fields

        private string id;
        private string description;
        private string value;
        private string defaultValue;
        private AppletFormatParamType paramType;
        private int m_Min;
        private int m_Max;
        #endregion
    }
}
