using System;
using System.Collections.Generic;

namespace MelmeLin.Common.Localization
{
    /// <summary>
    ///     Key of a mapping: the type of the object and the token (e.g. event category) that specializes it
    /// </summary>
    public class EnumMapKey
    {
        public EnumMapKey()
        {
        }

        public EnumMapKey(Type objectType, string specializerToken)
        {
            ObjectType = objectType;
            SpecializerToken = specializerToken;
        }

        public Type ObjectType { get; set; }

        public string SpecializerToken { get; set; }

        public override bool Equals(object obj)
        {
            EnumMapKey other = obj as EnumMapKey;
            return other != null && other.ObjectType == ObjectType && string.Equals(other.SpecializerToken, SpecializerToken);
        }

        public override int GetHashCode()
        {
            return (ObjectType == null ? 0 : ObjectType.GetHashCode()) ^ (SpecializerToken == null ? 0 : SpecializerToken.GetHashCode());
        }
    }

    /// <summary>
    ///     Maps an object type and its specializer token to the enum that localizes its message codes
    /// </summary>
    public class Object2EnumMapper
    {
        private static readonly Object2EnumMapper globalInstance = new Object2EnumMapper();
        private readonly Dictionary<EnumMapKey, Type> mappings = new Dictionary<EnumMapKey, Type>();

        public static Object2EnumMapper GlobalInstance
        {
            get { return globalInstance; }
        }

        public void AddMapping(EnumMapKey key, Type enumType)
        {
            lock (mappings)
            {
                mappings[key] = enumType;
            }
        }

        public Type GetEnumTypeOrNull(EnumMapKey key)
        {
            lock (mappings)
            {
                Type enumType;
                return mappings.TryGetValue(key, out enumType) ? enumType : null;
            }
        }
    }
}
