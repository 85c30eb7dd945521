/*
 * Data contracts for user input fields: a base field with an id, caption, value and input
 * constraints, and a text variant with a colour. The KnownType attributes let a serializer accept
 * TextField and CheckField wherever InputField is declared.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.UserInput {
    /// <summary>Контракт элемента для ввода данных. Базовый класс.</summary>
    [DataContract]
    [KnownType(typeof(TextField))]
    [KnownType(typeof(CheckField))] 
    public class InputField : IEquatable<InputField> {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public string Tag { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool AllowEmpty { get; set; }

        [DataMember]
        public int MaxLength { get; set; }

        [DataMember]
        public bool UsePasswordChar { get; set; }

        [DataMember]
        public DependencyField[] DependencyFields { get; set; }

        /// <summary>
        /// Compares the id, tag, value, maximum length, read-only, allow-empty and caption values.
        /// UsePasswordChar, DependencyFields and subclass members such as Color or Checked are not
        /// compared, so a TextField and a CheckField with equal base values count as equal.
        /// </summary>
        public bool Equals(InputField other) {
            if (other == null) {
                return false;
            }

            if (ReferenceEquals(this, other)) {
                return true;
            }

            return
                Id == other.Id &&
                Tag == other.Tag &&
                Value == other.Value &&
                MaxLength == other.MaxLength &&
                ReadOnly == other.ReadOnly &&
                AllowEmpty == other.AllowEmpty &&
                Caption == other.Caption;
        }

        /// <summary>
        /// XORs the hashes of the same members that Equals compares, with null strings counted as
        /// 0, so equal fields hash alike. Two fields with swapped Id and Tag also collide.
        /// </summary>
        public override int GetHashCode() {
            return
                (Id == null ? 0 : Id.GetHashCode()) ^
                (Tag == null ? 0 : Tag.GetHashCode()) ^
                (Value == null ? 0 : Value.GetHashCode()) ^
                (Caption == null ? 0 : Caption.GetHashCode()) ^
                MaxLength.GetHashCode() ^
                ReadOnly.GetHashCode() ^
                AllowEmpty.GetHashCode();
        }

        public override string ToString() {
            return string.Format(
                "Caption='{0}' Id='{1}' Value='{2}' Tag='{3}' MaxLength='{4}' ReadOnly='{5}' AllowEmpty='{6}'",
                Caption,
                Id,
                Value,
                Tag,
                MaxLength,
                ReadOnly,
                AllowEmpty);
        }
    }

    /// <summary>Контракт текстового элемента для ввода данных.</summary>
    [DataContract]
    public class TextField : InputField {
        public TextField() {
            // Sets the default colour to the system window text colour. Deserialization does not
            // run constructors, so a serialized Color is kept.
            Color = SystemColors.WindowText;
        }

        [DataMember]
        public Color Color { get; set; }
    }
}
