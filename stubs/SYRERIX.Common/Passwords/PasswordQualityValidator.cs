// Stand-in for SYRERIX.Common.Passwords.PasswordQualityValidator (SYRERIX framework, not in the tree):
// checks a password against PasswordQuality.
namespace SYRERIX.Common.Passwords
{
    public static class PasswordQualityValidator
    {
        /// <summary>
        /// Returns true when the password meets every rule; otherwise false, with the first broken
        /// rule in error.
        /// </summary>
        public static bool Validate(string password, PasswordQuality quality, out string error)
        {
            error = null;
            if (password == null)
                password = string.Empty;
            if (quality == null)
                return true;

            int alpha = 0, lower = 0, upper = 0, number = 0, special = 0, run = 0, maxRun = 0;
            bool ascii = true;
            for (int i = 0; i < password.Length; i++)
            {
                char c = password[i];
                if (char.IsLetter(c)) alpha++;
                if (char.IsLower(c)) lower++;
                if (char.IsUpper(c)) upper++;
                if (char.IsDigit(c)) number++;
                if (!char.IsLetterOrDigit(c)) special++;
                if (c < 0x20 || c > 0x7E) ascii = false;
                run = (i > 0 && password[i - 1] == c) ? run + 1 : 1;
                if (run > maxRun) maxRun = run;
            }

            if (quality.Min > 0 && password.Length < quality.Min)
                error = string.Format("The password must be at least {0} characters long.", quality.Min);
            else if (quality.Max > 0 && password.Length > quality.Max)
                error = string.Format("The password must be at most {0} characters long.", quality.Max);
            else if (quality.AsciiOnly && !ascii)
                error = "The password may hold only Latin letters, digits and ASCII symbols.";
            else if (quality.Alpha > 0 && alpha < quality.Alpha)
                error = string.Format("The password must hold at least {0} letters.", quality.Alpha);
            else if (quality.Lower > 0 && lower < quality.Lower)
                error = string.Format("The password must hold at least {0} lower-case letters.", quality.Lower);
            else if (quality.Upper > 0 && upper < quality.Upper)
                error = string.Format("The password must hold at least {0} upper-case letters.", quality.Upper);
            else if (quality.Number > 0 && number < quality.Number)
                error = string.Format("The password must hold at least {0} digits.", quality.Number);
            else if (quality.Special > 0 && special < quality.Special)
                error = string.Format("The password must hold at least {0} special characters.", quality.Special);
            else if (quality.Repeated > 0 && maxRun > quality.Repeated)
                error = string.Format("No character may repeat more than {0} times in a row.", quality.Repeated);

            return error == null;
        }
    }
}
