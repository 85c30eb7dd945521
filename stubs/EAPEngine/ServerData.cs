// Stand-in EAP server: the data file it answers from (accounts with passwords, tokens with the
// public key that proves them, workstations, profiles, and the token commands of each action
// step).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;

namespace EAPEngine
{
    public class ServerData
    {
        private readonly XElement m_Root;

        public ServerData(string path)
        {
            m_Root = XDocument.Load(path).Root;
        }

        public TimeSpan TokenLifetime
        {
            get { return TimeSpan.FromMinutes((double?)m_Root.Attribute("TokenLifetimeMinutes") ?? 60); }
        }

        public XElement FindUser(Func<XElement, bool> match)
        {
            return m_Root.Elements("User").FirstOrDefault(match);
        }

        public XElement FindWorkstation(string name)
        {
            return m_Root.Elements("Workstation").FirstOrDefault(w => string.Equals((string)w.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<XElement> Tokens
        {
            get { return m_Root.Elements("Token"); }
        }

        public static User ToUser(XElement user)
        {
            return user == null ? null : new User
            {
                Id = (int)user.Attribute("Id"),
                AccountName = (string)user.Attribute("AccountName"),
                FullName = (string)user.Attribute("FullName"),
                ExternalId = (string)user.Attribute("ExternalId")
            };
        }

        public static Token ToToken(XElement token)
        {
            return new Token
            {
                Id = (int)token.Attribute("Id"),
                GlobalId = (string)token.Attribute("GlobalId"),
                TokenModelId = (int)token.Attribute("TokenModelId"),
                UserId = (int?)token.Attribute("User"),
                Label = (string)token.Attribute("Label"),
                State = (TokenStateMask)Enum.Parse(typeof(TokenStateMask), (string)token.Attribute("State") ?? "Unknown"),
                Applets = token.Elements("Applet").Select(a => new Applet { Id = (int)a.Attribute("Id"), GlobalId = (string)a.Attribute("GlobalId"), Name = (string)a.Attribute("Name"), Label = (string)a.Attribute("Label") }).ToList(),
                // The client names a server token's card by its model (TokenControl.BuildControlKey).
                TokenModel = token.Document.Root.Elements("TokenModel").Where(m => (string)m.Attribute("Id") == (string)token.Attribute("TokenModelId")).Select(ToTokenModel).FirstOrDefault()
            };
        }

        private static TokenModel ToTokenModel(XElement m)
        {
            return new TokenModel { Id = (int)m.Attribute("Id"), Name = (string)m.Attribute("Name"), Description = (string)m.Attribute("Name") };
        }

        public TokenModel[] TokenModels()
        {
            return m_Root.Elements("TokenModel").Select(ToTokenModel).ToArray();
        }

        /// <summary>Profiles of one kind (User or Workstation).</summary>
        public Profile[] Profiles(string kind)
        {
            return m_Root.Elements("Profile").Where(p => (string)p.Attribute("For") == kind)
                .Select(p => new Profile { Id = (int)p.Attribute("Id"), Code = (string)p.Attribute("Code"), Name = (string)p.Attribute("Name"),
                    // <Value Code=".." Type="Int32|Boolean|DateTime|String">value</Value>
                    ValuesObj = p.Elements("Value").Select(v => new ProfileValue { Code = (string)v.Attribute("Code"),
                        Value = Convert.ChangeType(v.Value, Type.GetType("System." + ((string)v.Attribute("Type") ?? "String")), System.Globalization.CultureInfo.InvariantCulture) }).ToArray() })
                .ToArray();
        }

        /// <summary>
        /// The commands of one step of an action (types of MelmeLin.Admin.Interfaces.Actions by
        /// name); null past the last step.
        /// </summary>
        public TokenCommand[] ActionStep(ActionType type, int step)
        {
            XElement action = m_Root.Elements("Action").FirstOrDefault(a => (string)a.Attribute("Type") == type.ToString());
            XElement stepElement = action == null ? null : action.Elements("Step").ElementAtOrDefault(step);
            if (stepElement == null)
                return null;
            return stepElement.Elements("Command").Select(c =>
            {
                var command = (TokenCommand)Activator.CreateInstance(typeof(TokenCommand).Assembly.GetTypes()
                    .Single(t => t.Name == (string)c.Attribute("Type") && typeof(TokenCommand).IsAssignableFrom(t)));
                // The other attributes are the command's properties (e.g. Store="2" UserName="alice").
                foreach (XAttribute a in c.Attributes().Where(a => a.Name != "Type"))
                {
                    var property = command.GetType().GetProperty(a.Name.LocalName);
                    property.SetValue(command, Convert.ChangeType(a.Value, property.PropertyType));
                }
                return command;
            }).ToArray();
        }
    }
}
