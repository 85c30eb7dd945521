/*
 * Reads and writes token lists in an XML form made of repeated top-level jacartaset elements.
 * ReadFromXml scans the file as a fragment and hands each jacartaset subtree to ParseTokenSet.
 * That method yields one XmlToken for each jacarta entry with a non-empty jc_usnp. WriteToXml
 * turns each token into its own jacartaset through SerializeToXElement and writes the sets one
 * after another, using the same element names and date and time formats the reader expects.
 */
using MelmeLin.Admin.Interfaces.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace MelmeLin.Common.UI.Wizards.Tokens
{ 
  public class XmlTokenHelper
  {
	 public static XmlToken[] ReadFromXml(string fileName)
	 {
		List<XmlToken> tokens = new List<XmlToken>();

		XmlReaderSettings settings = new XmlReaderSettings();
		// Fragment level lets the file hold several root-level jacartaset elements, which is what
		// WriteToXml produces.
		settings.ConformanceLevel = ConformanceLevel.Fragment; // для чтения не только DOM

		// Text is decoded as code page 1251 unless a byte-order mark selects another encoding.
		using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
		using (StreamReader streamReader = new StreamReader(stream, Encoding.GetEncoding(1251)))
		using (XmlReader reader = XmlReader.Create(streamReader, settings))
		{
		  while (reader.Read())
		  {
			 if (reader.NodeType == XmlNodeType.Element &&
				 reader.Name == "jacartaset")
			 {
				// ReadSubtree limits XElement.Load to the current jacartaset; once it is disposed,
				// the outer reader moves on past that set.
				using (var subReader = reader.ReadSubtree())
					 ParseTokenSet(XElement.Load(subReader), tokens);
			 }
		  }
		  streamReader.Close();
		  stream.Close();
		}

		return tokens.ToArray();
	 }

	 private static void ParseTokenSet(XElement el, List<XmlToken> tokens)
	 {
		// <jacartaset jc_model="...">
		//	 <jacarta>
		//		<jc_usnp model="..." date="13.10.2017" time="11:31:22">...</jc_usnp>
		//		<jc_ipfa>...</jc_ipfa>
		//		<jc_cipf>...</jc_cipf>
		//		<jc_applets>
		//		  <jc_applet jc_label="..." jc_size="..." jc_id="..." jc_serial="..." jc_state="NORMAL" jc_ro="false" jc_sopin="..." data_created="2013-07-03" data_expired="" description=""/>
		//		</jc_applets>
		//	 </jacarta>
		//  </jacartaset>

		string tokenModel = el.Attribute("jc_model").Value;
		// A missing jc_model attribute throws NullReferenceException on the line above and aborts
		// the read; an empty one skips the whole set.
		if (string.IsNullOrEmpty(tokenModel))
		  return;

		foreach (var jc_jacarta in el.Descendants("jacarta"))
		{
		  var jc_usnp = jc_jacarta.Element("jc_usnp");
		  if (jc_usnp != null && !string.IsNullOrEmpty(jc_usnp.Value))
		  {
			 var xmlToken = new XmlToken{
				Usnp = jc_usnp.Value,
				Model = tokenModel
			 };
			 // The date must match dd.MM.yyyy exactly, or FormatException aborts the whole read. A
			 // time such as 11:31:22 is added to that day's midnight. Without a date attribute,
			 // any time is ignored and DateTime stays null.
			 if (jc_usnp.Attribute("date") != null)
			 {
				xmlToken.DateTime = 
				    DateTime.ParseExact(jc_usnp.Attribute("date").Value, "dd.MM.yyyy", CultureInfo.InvariantCulture);
				if (jc_usnp.Attribute("time") != null)
				  xmlToken.DateTime += TimeSpan.Parse(jc_usnp.Attribute("time").Value);
			 }

			 var jc_usnv = jc_jacarta.Element("jc_usnv");
			 if (jc_usnv != null)
			   xmlToken.Usnv = jc_usnv.Value;
			 var jc_ipfa = jc_jacarta.Element("jc_ipfa");
			 if (jc_ipfa != null)
			   xmlToken.Ipfa = jc_ipfa.Value;
			 var jc_cipf = jc_jacarta.Element("jc_cipf");
			 if (jc_cipf != null)
			   xmlToken.Cipf = jc_cipf.Value;

			 // Applets stays null when jc_applets is absent, and is an empty array when that
			 // element has no jc_applet children.
			 var jc_jcApplets = jc_jacarta.Element("jc_applets");
			 if (jc_jcApplets != null)
			 {
				xmlToken.Applets =
				  jc_jcApplets.Elements("jc_applet").Select((XElement jc_applet) => (new XmlApplet(jc_applet))).ToArray();
			 }
			 tokens.Add(xmlToken);
		  }
		}
	 }

	 /// <summary>
	 /// FileMode.Create truncates any existing file before writing.
	 /// </summary>
	 public static void WriteToXml(TokenEntityType type, string fileName, IEnumerable<XmlToken> tokens)
	 {
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = Encoding.UTF8;

		using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
		using (StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8))
		using (XmlWriter xmlWriter = XmlWriter.Create(streamWriter, settings))
		{
		  foreach (var token in tokens)
		  {
			 var element = SerializeToXElement(type, token);

			 // Each set is written raw after a newline, which gives sibling root elements with no
			 // enclosing element.
			 xmlWriter.WriteRaw("\n" + element.ToString());
		  }
		  xmlWriter.Close();
		  streamWriter.Close();
		  stream.Close();
		}
	 }

	 private static XElement SerializeToXElement(TokenEntityType type, XmlToken token)
	 {
		var setEl = new XElement("jacartaset");

		var attrType = new XAttribute("jc_model", token.Model);
		// Each written set holds exactly one jacarta, so qty is always 1.
		var attrQty = new XAttribute("qty", 1);
		setEl.Add(attrType);
		setEl.Add(attrQty);

		var tokenEl = new XElement("jacarta");
		setEl.Add(tokenEl);

		var usnpEl = new XElement("jc_usnp", token.Usnp);
		if (token.DateTime.HasValue)
		{
		  // These are the formats ReadFromXml parses; fractional seconds are dropped, so
		  // 11:31:22.750 is written as 11:31:22.
		  var attrDate = new XAttribute("date", token.DateTime.Value.Date.ToString("dd.MM.yyyy"));
		  var attrTime = new XAttribute("time", token.DateTime.Value.TimeOfDay.ToString(@"hh\:mm\:ss"));
		  usnpEl.Add(attrDate);
		  usnpEl.Add(attrTime);
		}
		tokenEl.Add(usnpEl);

		// Other entity types, such as card readers, get only jc_usnp. A null Usnv, Ipfa or Cipf
		// becomes an empty element, which reads back as an empty string.
		if (type == TokenEntityType.Token)
		{
		  var usnvEl = new XElement("jc_usnv", token.Usnv);
		  tokenEl.Add(usnvEl);

		  var ipfaEl = new XElement("jc_ipfa", token.Ipfa);
		  tokenEl.Add(ipfaEl);

		  var cipfEl = new XElement("jc_cipf", token.Cipf);
		  tokenEl.Add(cipfEl);

		  if (token.Applets != null && token.Applets.Any())
		  {
			 var appletsEl = new XElement("jc_applets");
			 tokenEl.Add(appletsEl);
			 foreach (var applet in token.Applets)
			 {
				var appletEl = new XElement("jc_applet");
				// SetAttributeValue with a null value adds no attribute, so missing applet fields
				// are left out and read back as null.
				appletEl.SetAttributeValue("jc_sopin", applet.AdminPIN);
				appletEl.SetAttributeValue("jc_id", applet.GlobalId);
				appletEl.SetAttributeValue("jc_serial", applet.Serial);
				appletEl.SetAttributeValue("jc_label", applet.Label);
				appletsEl.Add(appletEl);
			 }
		  }
		}
		return setEl; 
	 }
  }
}
