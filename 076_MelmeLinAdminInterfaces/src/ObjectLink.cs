/*
 * Builds and strips inline tags of the form <tag i="id" v="value"/> that reference an alert object
 * inside a message. Instances do not change after construction, so HyperLink is built once and
 * cached. The static ParseToPlainText turns tagged text back into readable text by keeping only
 * the value of each tag.
 */
using System.Text.RegularExpressions;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces
{
	public class ObjectLink
	{
		/// <summary>
		/// Matches a word tag name, a digits-only i attribute and a v value containing no '&gt;'.
		/// Whitespace before i and after the equals sign is optional, and case is ignored.
		/// </summary>
		static readonly Regex TAG_PARSE_REGEX = new Regex(
			"<(?<object>\\w+)\\s*i=\\s*\"(?<id>\\d+)\"\\s*v=\"(?<value>[^>]*)\"/>",
			RegexOptions.Compiled | RegexOptions.IgnoreCase);

		private const string TAG_FORMAT = "<{0} i=\"{1}\" v=\"{2}\"/>";
		private const string DEFAULT_PLAIN_TEXT_REPLACE = "${value}";

		private string _id;
		private string _value;
		private AlertObjectType _objectType;
		private string _hyperLink;

		public ObjectLink(AlertObjectType objectType, string id, string value)
		{
			_objectType = objectType;
			_id = id;
			_value = value;
		}

		public ObjectLink(AlertObjectType objectType, int id, string value)
			: this(objectType, id.ToString(), value)
		{
		}

		public string Id
		{
			get
			{
				return _id;
			}
		}

		public string Value
		{
			get
			{
				return _value;
			}
		}

		public AlertObjectType ObjectType
		{
			get
			{
				return _objectType;
			}
		}

		public string HyperLink
		{
			get
			{
				// Lazy cache of the built tag. Any object type not listed falls back to the unkn
				// tag. The limit passed for the value shrinks as the tag gets longer, e.g. 174 for
				// user.
				if (_hyperLink == null)
				{
					string tag;
					switch (_objectType)
					{
						case AlertObjectType.User:
							tag = "user";
							break;
						case AlertObjectType.Workstation:
							tag = "wrks";
							break;
						case AlertObjectType.Role:
							tag = "role";
							break;
						case AlertObjectType.Operation:
							tag = "oper";
							break;
						case AlertObjectType.MaintenancePlan:
							tag = "plan";
							break;
						case AlertObjectType.License:
							tag = "license";
							break;
						case AlertObjectType.Group:
							tag = "group";
							break;
						case AlertObjectType.GlobalGroup:
							tag = "gg";
							break;
						case AlertObjectType.AccountSystem:
							tag = "acs";
							break;
						default:
							tag = "unkn";
							break;
					}

					// 178 = 200 - формат
					_hyperLink = string.Format(
						TAG_FORMAT,
						tag,
						_id,
						Helpers.TruncateString(_value, 178 - tag.Length));
				}
				return _hyperLink;
			}
		}

		public override string ToString()
		{
			return Value;
		}

		public static string ParseToPlainText(string taggedMessage)
		{
			// Null or empty input is returned as is.
			if (string.IsNullOrEmpty(taggedMessage))
			{
				return taggedMessage;
			}

			// Each matched tag is replaced by its v text, e.g. 'Set <role i="7" v="abc"/>' gives
			// 'Set abc'.
			return TAG_PARSE_REGEX.Replace(taggedMessage, DEFAULT_PLAIN_TEXT_REPLACE);
		}
	}
}
