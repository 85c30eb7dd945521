// Stand-in for SYRERIX.Common.Passwords.PasswordQuality (SYRERIX framework, not in the tree):
// password rules; a null rule is not checked.
using System.Collections.Generic;

namespace SYRERIX.Common.Passwords
{
    public class PasswordQuality
    {
        /// <summary>Minimum length.</summary>
        public int? Min { get; set; }

        /// <summary>Maximum length.</summary>
        public int? Max { get; set; }

        /// <summary>Minimum number of letters.</summary>
        public int? Alpha { get; set; }

        /// <summary>Minimum number of lower-case letters.</summary>
        public int? Lower { get; set; }

        /// <summary>Minimum number of upper-case letters.</summary>
        public int? Upper { get; set; }

        /// <summary>Minimum number of digits.</summary>
        public int? Number { get; set; }

        /// <summary>Minimum number of characters that are neither letters nor digits.</summary>
        public int? Special { get; set; }

        /// <summary>Maximum number of times one character may repeat in a row (0 or null: any).</summary>
        public int? Repeated { get; set; }

        /// <summary>Only printable ASCII characters are allowed.</summary>
        public bool AsciiOnly { get; set; }

        /// <summary>The rules as readable sentences.</summary>
        public List<string> GetQualityRules()
        {
            List<string> rules = new List<string>();
            if (Min > 0)
                rules.Add(string.Format("At least {0} characters.", Min));
            if (Max > 0)
                rules.Add(string.Format("At most {0} characters.", Max));
            if (Alpha > 0)
                rules.Add(string.Format("At least {0} letters.", Alpha));
            if (Lower > 0)
                rules.Add(string.Format("At least {0} lower-case letters.", Lower));
            if (Upper > 0)
                rules.Add(string.Format("At least {0} upper-case letters.", Upper));
            if (Number > 0)
                rules.Add(string.Format("At least {0} digits.", Number));
            if (Special > 0)
                rules.Add(string.Format("At least {0} special characters.", Special));
            if (Repeated > 0)
                rules.Add(string.Format("No character repeated more than {0} times in a row.", Repeated));
            if (AsciiOnly)
                rules.Add("Latin letters, digits and ASCII symbols only.");
            return rules;
        }
    }
}
