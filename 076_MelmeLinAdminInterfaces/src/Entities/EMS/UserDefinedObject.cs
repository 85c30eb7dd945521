/*
 * A token object that keeps its named string values, DisplayName, Title or any other key, as an
 * XML-serialized dictionary in TagValue. GetValue parses TagValue on every call. SetValue parses
 * it, updates the key and writes the whole XML back, so nothing is cached and every read reflects
 * the current TagValue.
 */
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
	public class UserDefinedObject : TokenObject, IWrapping<TokenObject>
	{
		public override void CopyParameters(TokenObject source)
		{
			base.CopyParameters(source);
		}

		public override string DisplayName
		{
			get { return GetValue("DisplayName"); }
			set { SetValue("DisplayName", value); }
		}

		/// <summary>
		/// Sets the XML root element name. The serializer is static and shared by all instances.
		/// </summary>
		private static readonly XmlRootAttribute RootAttribute = 
			new XmlRootAttribute("UserDefinedObjectStorage");

		private static readonly XmlSerializer UserDefinedObjectStorageSerializer =
			new XmlSerializer(typeof(UserDefinedObjectStorage), RootAttribute);

		/// <summary>
		/// TagValue travels through CopyParameters, so the wrapped copy keeps all stored values.
		/// </summary>
		public override TokenObject Wrap()
		{
			if(m_Wrapped)
				return this;
			var wrapped = new UserDefinedObject();
			wrapped.CopyParameters(this);
			wrapped.m_Wrapped = true;
			return wrapped;
		}

		#region Non-persistent properties

		public string Title
		{
			get
			{
				return GetValue("Title");
			}
			set
			{
				SetValue("Title", value);
			}
		}

		/// <summary>
		/// An empty TagValue gives an empty dictionary, so any key then returns null.
		/// </summary>
		public string GetValue(string key)
		{
			var storage = GetStorage();
			if (!storage.ContainsKey(key))
				return null;
			return storage[key];
		}

		/// <summary>
		/// Overwrites an existing key. An empty TagValue starts a new dictionary holding just this
		/// key.
		/// </summary>
		public void SetValue(string key, string value)
		{
			var storage = GetStorage();
			storage[key] = value;
			SetStorage(storage);
		}

		/// <summary>
		/// TagValue that is not well-formed XML makes XElement.Parse throw.
		/// </summary>
		private UserDefinedObjectStorage GetStorage()
		{
			if (string.IsNullOrEmpty(TagValue))
				return new UserDefinedObjectStorage();
			using (var reader = XElement.Parse(TagValue).CreateReader())
					return UserDefinedObjectStorageSerializer.Deserialize(reader) as UserDefinedObjectStorage;
		}

		private void SetStorage(UserDefinedObjectStorage storage)
		{
			Helpers.CheckNull(storage, "storage");
			using (TextWriter writer = new StringWriter())
			{
				UserDefinedObjectStorageSerializer.Serialize(writer, storage);
				var tagValue = writer.ToString();
				TagValue = tagValue;
			}
		}

		#endregion

		/// <summary>
		/// With no Title stored, this falls back to object.ToString, which gives the type name.
		/// </summary>
		public override string ToString()
		{
			return Title ?? base.ToString();
		}
	}
}
