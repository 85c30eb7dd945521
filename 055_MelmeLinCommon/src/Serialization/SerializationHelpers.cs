using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using MelmeLin.Common.Serialization;

namespace MelmeLin.Common
{
    /// <summary>
    /// XML text of an object (the same as XmlSerializationHelper).
    /// </summary>
    public static class SerializationHelpers
    {
        public static string Serialize<T>(T obj) where T : class
        {
            return XmlSerializationHelper.Serialize(obj);
        }

        public static T Deserialize<T>(string xml) where T : class
        {
            return XmlSerializationHelper.Deserialize<T>(xml);
        }
    }

    /// <summary>
    /// XML text of an object (the same as XmlSerializationHelper).
    /// </summary>
    public static class XmlSerializationHelpers
    {
        public static string Serialize<T>(T obj) where T : class
        {
            return XmlSerializationHelper.Serialize(obj);
        }

        public static T Deserialize<T>(string xml) where T : class
        {
            return XmlSerializationHelper.Deserialize<T>(xml);
        }
    }

    /// <summary>
    /// [Serializable] objects as bytes (BinaryFormatter) or as Base64 text of those bytes. Both
    /// sides of an exchange must hold the same types.
    /// </summary>
    public static class BinarySerializationHelpers
    {
        public static byte[] Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }

        public static string SerializeString(object obj)
        {
            return Convert.ToBase64String(Serialize(obj));
        }

        public static T DeserializeString<T>(string data)
        {
            return Deserialize<T>(Convert.FromBase64String(data));
        }
    }
}
