/*
 * Describes one named, typed setting of a maintenance plan item and converts it to and from an XML
 * element. The XML constructor reads either a short Enabled element holding just "1" or "0", or a
 * full element whose Description, Type and DefaultValue attributes are required.
 * ConvertToXmlParameter writes the full form, which the same constructor reads back. Only bool,
 * int and string types can be written, and Value is the only member that can change after
 * construction.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class MaintenancePlanItemParameter
  {
    public const string EnabledParameterName = @"Enabled";

    /// <summary>
    /// These fields are set only by the constructors. _editMask stays null unless the parameter is
    /// a string read from XML.
    /// </summary>
    private string _name;
    private string _description;
    private Type _type;
    private object _value;
    private object _defaultValue;
    private string _editMask;

    public MaintenancePlanItemParameter(string name, string description, Type type, object value, object defaultValue)
    {
      _name = name;
      _description = description;
      _type = type;
      _value = value;
      _defaultValue = defaultValue;
    }

    public MaintenancePlanItemParameter(XElement xParameter)
    {
      try
      {
        _name = xParameter.Name.LocalName;

        // The short form is an Enabled element with no attributes, and its description, type and
        // default come from GetEnabledParameter.
        if (_name == EnabledParameterName && xParameter.Attributes().Count() == 0)
        {
          MaintenancePlanItemParameter plenabled = GetEnabledParameter ();
          _description = plenabled.Description;
          _type = plenabled.Type;
          bool? xpvalue = null;
          if ((!string.IsNullOrEmpty(xParameter.Value)))
          {
            if ((xParameter.Value == @"1")) xpvalue = true;
            else if ((xParameter.Value == @"0")) xpvalue = false;
          }

          // Text "1" gives true and "0" gives false. Empty text or any other text keeps the value
          // from GetEnabledParameter, which is true.
          _value =  xpvalue.HasValue ? xpvalue.Value : plenabled.Value;
          _defaultValue = plenabled.DefaultValue;
        }
        else
        {
          XAttribute xDescription = xParameter.Attribute("Description");
          if (xDescription == null)
            throw new Exception("Missing required attribute: Description");

          XAttribute xType = xParameter.Attribute("Type");
          if (xType == null)
            throw new Exception("Missing required attribute: Type");

          XAttribute xDefaultValue = xParameter.Attribute("DefaultValue");
          if (xDefaultValue == null)
            throw new Exception("Missing required attribute: DefaultValue");

          XAttribute xEditMask = xParameter.Attribute("EditMask");

          _description = xDescription.Value;

          string type = xType.Value;
          // Unrecognized type names are treated as string.
          if (type == @"bool")
            _type = typeof (bool);
          else if (type == @"int")
            _type = typeof (int);
          else if (type == @"string")
            _type = typeof (string);
          else
            _type = typeof (string);

          string strDefValue = xDefaultValue.Value;
          string strValue = xParameter.Value;
          string strEditMask = xEditMask != null ? xEditMask.Value : "";

          if (_type == typeof (bool))
          {
            // Any text other than "1", including "true", reads as false.
            _defaultValue = (strDefValue == @"1") ? true : false;
            _value = (strValue == @"1") ? true : false;
          }
          else if (_type == typeof (int))
          {
            try
            {
              _defaultValue = int.Parse(strDefValue);
              _value = int.Parse(strValue);
            }
            catch
            {
              // If the value text is not an integer, the parsed default is used. For example,
              // DefaultValue "7" with text "abc" gives Value 7.
              _value = _defaultValue;
            }
          }
          else if (_type == typeof (string))
          {
            _defaultValue = strDefValue;
            _value = strValue;
            _editMask = strEditMask;
          }
          else
          {
            _defaultValue = strDefValue;
            _value = strValue;
          }
        }
      }
      catch (Exception ex)
      {
        // Every parse failure, including a missing attribute, is rethrown wrapped in a localized
        // message, with the original kept as the inner exception.
        throw new Exception(Messages.E_EAP_MP_INVALID_PLAN_PARAM_XML, ex);
      }
    }

    public XElement ConvertToXmlParameter()
    {
      var xParameter = new XElement(Name);

      xParameter.Add(new XAttribute("Description", Description));

      if (Type == typeof (bool))
      {
        xParameter.Value = (bool) Value ? @"1" : @"0";
        xParameter.Add(new XAttribute("DefaultValue", (bool) DefaultValue ? @"1" : @"0"));
        xParameter.Add(new XAttribute("Type", "bool"));
      }
      else if (Type == typeof (int))
      {
        int intValue;
        // Int values are checked on write: Value must parse as an integer of at least 1.
        if (!int.TryParse(Value.ToString(), out intValue))
          throw new ArgumentException(string.Format(
            Messages.E_EAP_MP_INVALID_PLAN_PARAM_3,
            Value));

        if (intValue < 1)
          throw new ArgumentException(string.Format(
            Messages.E_EAP_MP_INVALID_PLAN_PARAM_4,
            Description));

        // RetentionPolicyId must lie between 1 and 36, so a value of 40 is rejected with an
        // ArgumentException.
        if (Name == @"RetentionPolicyId")
        {
          if (intValue < 1 || intValue > 36)
            throw new ArgumentException(string.Format(
              Messages.E_EAP_MP_INVALID_PLAN_PARAM_5,
              Description));
        }

        xParameter.Value = Value.ToString();
        xParameter.Add(new XAttribute("DefaultValue", DefaultValue.ToString()));
        xParameter.Add(new XAttribute("Type", "int"));
      }
      else if (Type == typeof (string))
      {
        xParameter.Value = Value.ToString();
        xParameter.Add(new XAttribute("DefaultValue", DefaultValue.ToString()));
        xParameter.Add(new XAttribute("Type", "string"));
        // A null edit mask is written as an empty attribute, which the constructor reads back as
        // an empty string.
        xParameter.Add(new XAttribute("EditMask", EditMask ?? ""));
      }
      else
      {
        // Types other than bool, int and string cannot be written.
        throw new ArgumentException(Messages.E_EAP_MP_INVALID_PLAN_PARAM_1);
      }

      return xParameter;
    }

    public static MaintenancePlanItemParameter GetEnabledParameter()
    {
        // Enabled is true in both its value and its default.
        return new MaintenancePlanItemParameter(EnabledParameterName, Messages.I_EAP_MP_PLAN_EXECUTE_TASK, typeof(bool), true, true);
    }

    public string Name
    {
      get { return _name; }
    }

    public string Description
    {
      get { return _description; }
    }

    public Type Type
    {
      get { return _type; }
    }

    public object Value
    {
      get { return _value; }
      set { _value = value; }
    }

    public object DefaultValue
    {
      get { return _defaultValue; }
    }

    public string EditMask
    {
      get { return _editMask; }
    }
  }
}
