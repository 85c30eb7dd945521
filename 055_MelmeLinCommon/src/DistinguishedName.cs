using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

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
    /// Разбирает строку вида "CN=Иванов, O=Компания".
    /// </summary>
    public DistinguishedName(string name)
    {
      var parsed = new X500DistinguishedName(name);
      var components = new List<DNComponent>();
      foreach (string line in parsed.Decode(X500DistinguishedNameFlags.UseNewLines | X500DistinguishedNameFlags.DoNotUsePlusSign)
                                    .Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
      {
        int eq = line.IndexOf('=');
        if (eq <= 0)
          continue;
        string type = line.Substring(0, eq).Trim();
        string value = line.Substring(eq + 1).Trim();
        if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
          value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
        bool isOid = type.StartsWith("OID.");
        components.Add(new DNComponent(isOid ? type.Substring(4) : type, value, isOid));
      }
      Components = components.ToArray();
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
