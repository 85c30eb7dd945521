using System;
using System.IO;
using System.Reflection;

namespace Aladdin.ASN1
{
    ///////////////////////////////////////////////////////////////////////////
    // Decoder of one kind of value

    public interface IObjectFactory
    {
        // Whether a value with this tag can be decoded
        bool IsValidTag(Tag tag);

        // Decode a value
        IEncodable Decode(IEncodable encodable);
    }

    ///////////////////////////////////////////////////////////////////////////
    // Decoder of type T through its constructor T(IEncodable). The tags it
    // accepts come from a static method IsValidTag(Tag) of T, if there is one.

    public sealed class ObjectCreator<T> : IObjectFactory where T : IEncodable
    {
        private static readonly ConstructorInfo constructor = typeof(T).GetConstructor(
            BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(IEncodable) }, null
        );
        private static readonly MethodInfo validTag = typeof(T).GetMethod("IsValidTag",
            BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, new Type[] { typeof(Tag) }, null
        );
        // Factory
        public static IObjectFactory Factory() { return new ObjectCreator<T>(false, 0, 0); }

        // Factory with size bounds (string length, octet count or integer value)
        public static IObjectFactory Factory(int min, int max) { return new ObjectCreator<T>(true, min, max); }

        // Constructor
        private ObjectCreator(bool bounded, int min, int max)
        {
            this.bounded = bounded; this.min = min; this.max = max;
        }
        private readonly bool bounded; private readonly int min; private readonly int max;

        public bool IsValidTag(Tag tag)
        {
            return validTag == null || (bool)validTag.Invoke(null, new object[] { tag });
        }
        public IEncodable Decode(IEncodable encodable)
        {
            T value;
            if (encodable is T) value = (T)encodable;
            else {
                if (constructor == null) throw new InvalidOperationException(typeof(T).FullName);
                try {
                    value = (T)constructor.Invoke(new object[] { encodable });
                }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
            if (bounded && value is Encodable) ((Encodable)(object)value).CheckRange(min, max);

            return value;
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Decoder of a CHOICE: the Choice object itself

    public static class ChoiceCreator<T> where T : Choice, new()
    {
        public static IObjectFactory Factory() { return new T(); }

        public static IObjectFactory Factory(int min, int max)
        {
            return (T)Activator.CreateInstance(typeof(T), min, max);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    // Decoder of ANY: keeps the value as it is

    public sealed class ImplicitCreator : IObjectFactory
    {
        public static IObjectFactory Factory { get; } = new ImplicitCreator();

        private ImplicitCreator() {}

        public bool       IsValidTag(Tag tag)            { return true;      }
        public IEncodable Decode(IEncodable encodable)   { return encodable; }
    }
}
