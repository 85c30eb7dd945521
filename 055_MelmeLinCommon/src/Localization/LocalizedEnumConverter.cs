namespace MelmeLin.Common.Localization
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Shows enum values as localized text. The text of a value is the resource entry named
    /// "&lt;Enum&gt;_&lt;Value&gt;" (for example AccountType_User), looked up through LocaleMessages in
    /// the enum's assembly and the registered ones; without an entry the value's own name is shown.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        public LocalizedEnumConverter(Type type)
            : base(type)
        {
        }

        public static string ConvertToString(Enum value)
        {
            if (value == null)
            {
                return null;
            }

            Type enumType = value.GetType();
            string text = GetValueText(enumType, value.ToString());
            if (text != null)
            {
                return text;
            }

            // A combination of flags that has no name of its own: each name is localized.
            string[] parts = value.ToString().Split(new[] { ", " }, StringSplitOptions.None);
            if (parts.Length > 1)
            {
                return string.Join(", ", parts.Select(p => GetValueText(enumType, p) ?? p).ToArray());
            }

            return value.ToString();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
            {
                return ConvertToString((Enum)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                foreach (Enum item in Enum.GetValues(EnumType))
                {
                    if (ConvertToString(item) == text)
                    {
                        return item;
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        private static string GetValueText(Type enumType, string valueName)
        {
            string text = SYRERIX.Common.LocaleMessages.GlobalInstance.GetString(enumType, enumType.Name + "_" + valueName);
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
