using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace MelmeLin.Common
{
  /// <summary>
  /// Один компонент отличительного имени: тип атрибута (краткое имя или OID) и значение.
  /// </summary>
  [DataContract]
  public class DNComponent
  {
    public DNComponent(string type, string value, bool isOid)
    {
      Type = type;
      Value = value;
      IsOid = isOid;
    }

    [DataMember]
    public string Type { get; set; }

    [DataMember]
    public string Value { get; set; }

    /// <summary>Тип задан OID, а не кратким именем.</summary>
    [DataMember]
    public bool IsOid { get; set; }

    /// <summary>
    /// Запись в виде "CN=Иванов" или "OID.2.5.4.3=Иванов"; значение со спецсимволами берётся в кавычки.
    /// </summary>
    public override string ToString()
    {
      string value = Value ?? string.Empty;
      if (value.IndexOfAny(new[] { ',', '+', '=', '"', '<', '>', '#', ';', '\\' }) >= 0 || value.Trim() != value)
        value = "\"" + value.Replace("\"", "\"\"") + "\"";
      return (IsOid ? "OID." + Type : Type) + "=" + value;
    }
  }

  /// <summary>
  /// Отличительное имя (DN) как список компонентов.
  /// </summary>
  [DataContract]
  public class DistinguishedName
  {
    public DistinguishedName(IEnumerable<DNComponent> components)
    {
      Components = components.ToArray();
    }

    public DistinguishedName(params DNComponent[] components)
      : this((IEnumerable<DNComponent>)components)
    {
    }

    /// <summary>
    /// Разбирает строку вида CN=Иванов, O="Компания, ООО": компоненты разделены запятой,
    /// точкой с запятой или плюсом, значение может быть в кавычках или с экранированием "\".
    /// </summary>
    public DistinguishedName(string name)
    {
      var components = new List<DNComponent>();
      var part = new StringBuilder();
      bool quoted = false;
      for (int i = 0; i <= name.Length; i++)
      {
        char c = i < name.Length ? name[i] : ',';
        if (c == '\\' && i + 1 < name.Length)
        {
          part.Append(name[++i]);
        }
        else if (c == '"')
        {
          if (quoted && i + 1 < name.Length && name[i + 1] == '"')
            part.Append(name[++i]);
          else
            quoted = !quoted;
        }
        else if (!quoted && (c == ',' || c == ';' || c == '+'))
        {
          AddComponent(components, part.ToString());
          part.Length = 0;
        }
        else
        {
          part.Append(c);
        }
      }
      Components = components.ToArray();
    }

    private static void AddComponent(List<DNComponent> components, string text)
    {
      int eq = text.IndexOf('=');
      if (eq <= 0)
        return;
      string type = text.Substring(0, eq).Trim();
      bool isOid = type.StartsWith("OID.", System.StringComparison.OrdinalIgnoreCase);
      components.Add(new DNComponent(isOid ? type.Substring(4) : type, text.Substring(eq + 1).Trim(), isOid));
    }

    [DataMember]
    public DNComponent[] Components { get; set; }

    /// <summary>
    /// Имя целиком, компоненты через ", ".
    /// </summary>
    public string GetWholePath()
    {
      return string.Join(", ", (Components ?? new DNComponent[0]).Select(c => c.ToString()).ToArray());
    }

    public override string ToString()
    {
      return GetWholePath();
    }
  }
}
