/*
 * Data holders for token records read from or written to the XML format; an XmlApplet can be built
 * straight from a jc_applet element.
 */
using MelmeLin.Admin.Interfaces.Entities;
using System;
using System.Xml.Linq;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
  public class XmlToken
  {
	 public string Model { get; set; }
	 /// <summary>
	 /// Null when the source jc_usnp had no date attribute.
	 /// </summary>
	 public DateTime? DateTime { get; set; }
	 public string Usnp { get; set; }
	 public string Usnv { get; set; }
	 public string Cipf { get; set; }
	 public string Ipfa { get; set; }
	 public XmlApplet[] Applets { get; set; }
  }

  public class XmlApplet
  {
	 public string AdminPIN { get; set; }
	 public string GlobalId { get; set; }
	 public string Label { get; set; }
	 public string Serial { get; set; }

	 public XmlApplet()
	 {
	 }

	 /// <summary>
	 /// Copies each of the four jc_ attributes when present; a missing attribute leaves its
	 /// property null, not empty.
	 /// </summary>
	 public XmlApplet(XElement jc_applet)
	 {
		var jc_sopin = jc_applet.Attribute("jc_sopin");
		if (jc_sopin != null)
		  AdminPIN = jc_sopin.Value;

		var jc_id = jc_applet.Attribute("jc_id");
		if (jc_id != null)
		  GlobalId = jc_id.Value;

		var jc_serial = jc_applet.Attribute("jc_serial");
		if (jc_serial != null)
		  Serial = jc_serial.Value;

		var jc_label = jc_applet.Attribute("jc_label");
		if (jc_label != null)
		  Label = jc_label.Value;
	 }
  }
}
