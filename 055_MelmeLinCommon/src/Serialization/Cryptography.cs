/*
 * Converts objects to and from JSON, raw struct bytes and XML. The JSON helpers use
 * DataContractJsonSerializer and work through UTF-8 bytes. The struct helpers copy through an
 * unmanaged buffer sized by Marshal.SizeOf. The XML helpers use XmlSerializer and pass null
 * through unchanged. Serializer failures are rethrown as InvalidOperationException, which names
 * the type and keeps the original error as its inner exception.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;
using System.Text;

namespace MelmeLin.Common.Serialization{

   public static class JsonSerializationHelper{
      public static string SerializeString<T>(T obj) {
         return Encoding.UTF8.GetString(SerializeBytes(obj));
      }
      public static byte[] SerializeBytes<T>(T obj) {
         try {
            using (var baos = new MemoryStream()) {
               // A new serializer is built on each call. It is typed by the static type T, not by
               // the runtime type of obj.
               var serializer = new DataContractJsonSerializer(typeof(T));
               serializer.WriteObject(baos, obj);
               return baos.ToArray();
            }
         } catch(Exception err){
            throw new InvalidOperationException(
               string.Format("Unable to serialize {0} to json array.",
                             obj.GetType().Name),
               err);
         }
      }


      public static T Deserialize<T>(string jsonString) {
         return Deserialize<T>(Encoding.UTF8.GetBytes(jsonString));
      }
      /// <summary>
      /// Expects UTF-8 JSON. The cast to T sits inside the try, so a type mismatch also surfaces as
      /// InvalidOperationException.
      /// </summary>
      public static T Deserialize<T>(byte[] jsonBytes) {
         try {
            using(var bais = new MemoryStream(jsonBytes)) {
               var serializer = new DataContractJsonSerializer(typeof(T));
               return (T)serializer.ReadObject(bais);
            }
         } catch(Exception err){
            throw new InvalidOperationException(
               string.Format("Unable to deserialize {0} from json.",
                             typeof(T).Name),
               err);
         }
      }
   }

   public static class StructSerializationHelper{
      public static byte[] Serialize<StructT>(StructT str) {
         try {
            // Marshal.SizeOf gives the unmanaged layout size, which can differ from the managed
            // size. The returned array has exactly that many bytes.
            int size = Marshal.SizeOf(str);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            // The third argument, fDeleteOld, is false because the buffer holds no old contents.
            Marshal.StructureToPtr(str, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
            Marshal.FreeHGlobal(ptr);
            return bytes;
         } catch(Exception err){
            throw new InvalidOperationException(
               string.Format("Unable to serialize {0} to byte array.",
                             typeof(StructT).Name),
               err);
         }
      }

      /// <summary>
      /// The new() constraint lets the method build an instance just to measure it. The bytes array
      /// must hold at least Marshal.SizeOf bytes; if it is shorter, Marshal.Copy throws and the
      /// error is rewrapped.
      /// </summary>
      public static StructT Deserialize<StructT>(byte[] bytes) where StructT : new() {
         try {
            StructT str = new StructT();
            int size = Marshal.SizeOf(str);
            IntPtr mem = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, mem, size);
            // str.GetType() is the runtime type, so the unmanaged bytes are read back using that
            // type's layout.
            str = (StructT)Marshal.PtrToStructure(mem, str.GetType());
            Marshal.FreeHGlobal(mem);
            return str;
         } catch(Exception err){
            throw new InvalidOperationException(
               string.Format("Unable to deserialize {0} from byte array.",
                             typeof(StructT).Name),
               err);
         }
      }
   }

   public static class XmlSerializationHelper{
      /// <summary>
      /// Returns null for a null object instead of throwing. The indent flag only adds line breaks
      /// and indentation.
      /// </summary>
      public static string Serialize<T>(T obj, bool indent = false)  where T : class {
         if(obj == null) {
            return null;
         }
         var writer = new StringWriter();
         var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings() { Indent = indent, Encoding = Encoding.UTF8 });
         try{
            new XmlSerializer(typeof (T)).Serialize(xmlWriter, obj);
            return writer.ToString();
         } catch(Exception err){
            throw new InvalidOperationException(
               string.Format("Unable to serialize {0} to xml.",
                             obj.GetType().Name),
               err);
         } finally{
            // xmlWriter is closed before writer, so its buffered output reaches the StringWriter
            // first.
            xmlWriter.Close();
            writer.Close();
         }
      }
      
      /// <summary>
      /// Returns null for null input. DTD processing is prohibited and no resolver is set, so input
      /// that carries a DOCTYPE fails with an exception and no external entities are fetched.
      /// </summary>
      public static T Deserialize<T>(string xml) where T : class {
         if(xml == null) {
            return null;
         }
         using(var reader = new StringReader(xml)){
            try {
               var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
               using(var xmlReader = XmlReader.Create(reader, settings)) {
                  return (T)new XmlSerializer(typeof(T)).Deserialize(xmlReader);
               }
            }catch(Exception err){
            throw new InvalidOperationException(
               string.Format("Unable to deserialize {0} from xml.",
                             typeof(T).Name),
               err);
            }
         }
      }
   }

}
