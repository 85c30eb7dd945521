/*
 * Holds a user name and password and converts them to and from a small XML text: Pack writes a
 * Data element holding UserName then Password, and Unpack reads that same shape back into a new
 * instance.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common;

namespace MelmeLin.Client.UI.Extensibility
{
	public class SelectedPasswordCredentials : SelectedCredentials
	{
		public PasswordCredentials PasswordCredentials;

		public override EClientCredentialType CredentialType
		{
			get
			{
				return EClientCredentialType.Password;
			}
		}

		public override string GetCredentialsInfo()
		{
			return string.Format("Login: {0}", PasswordCredentials.UserName);
		}

		public static SelectedCredentials Unpack(string strData)
		{
            // Null or empty input fails here, outside the try, so its exception is not wrapped.
            Helpers.CheckNullOrEmpty(strData, "data");
			
            string userName;
			string password;
			
            try
			{
				using (StringReader aSRd = new StringReader(strData))
				{
					using (XmlTextReader aXRd = new XmlTextReader(aSRd))
					{
						// A document carrying a DTD fails to parse, and no external resources are
						// resolved.
						aXRd.DtdProcessing = DtdProcessing.Prohibit;
						aXRd.XmlResolver = null;
						// The root element's name is not checked, but the two children must appear
						// in this order; for example, Password before UserName fails.
						aXRd.ReadStartElement();		//<Data>
						userName = aXRd.ReadElementString("UserName");
						password = aXRd.ReadElementString("Password");
						aXRd.ReadEndElement();	//</Data>
					}
				}
			}
			catch(Exception innerException)
			{
				// Any parse failure becomes a generic Exception with a localized message, keeping
				// the original as the inner exception.
				throw new Exception(Messages.SelectedTokenCredentials_Unpack_Unable_to_parse_xml_data, innerException);
			}
			SelectedPasswordCredentials result = new SelectedPasswordCredentials
			{
				PasswordCredentials = new PasswordCredentials{UserName = userName, UserPassword = password}
			};
			return result;
		}

		public override string Pack()
		{
			// No XML declaration is written, so the output starts directly with the Data element.
			StringBuilder strBldr = new StringBuilder();
			using (StringWriter aSWr = new StringWriter(strBldr))
			{
				using (XmlWriter aXWr = new XmlTextWriter(aSWr))
				{
					aXWr.WriteStartElement("Data");	//<Data>
					aXWr.WriteElementString("UserName", PasswordCredentials.UserName);
					aXWr.WriteElementString("Password", PasswordCredentials.UserPassword);
					aXWr.WriteEndElement();	//</Data>
				}
			}

			return strBldr.ToString();
		}

		public override bool CanSave
		{
			get
			{
				return true;
			}
		}

	}
}
