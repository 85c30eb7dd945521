// Stand-in for SYRERIX.Common.Passwords.PasswordGenerator (SYRERIX framework, not in the tree):
// makes a random password that meets a PasswordQuality.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace SYRERIX.Common.Passwords
{
    public static class PasswordGenerator
    {
        private const string LowerChars = "abcdefghijkmnopqrstuvwxyz";
        private const string UpperChars = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string NumberChars = "23456789";
        private const string SpecialChars = "!#$%&*+-=?@_";

        public static string Generate(PasswordQuality quality)
        {
            if (quality == null)
                quality = new PasswordQuality();

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                List<char> chars = new List<char>();
                int upper = Math.Max(quality.Upper ?? 0, 0);
                int lower = Math.Max(quality.Lower ?? 0, 0);
                int alpha = Math.Max(quality.Alpha ?? 0, 0);
                if (upper + lower < alpha)
                    lower = alpha - upper;

                Add(rng, chars, UpperChars, upper);
                Add(rng, chars, LowerChars, lower);
                Add(rng, chars, NumberChars, Math.Max(quality.Number ?? 0, 0));
                Add(rng, chars, SpecialChars, Math.Max(quality.Special ?? 0, 0));

                int length = Math.Max(quality.Min ?? 0, 8);
                if (quality.Max > 0 && length > quality.Max)
                    length = quality.Max.Value;
                string all = LowerChars + UpperChars + NumberChars
                    + ((quality.Special ?? 0) > 0 ? SpecialChars : string.Empty);
                Add(rng, chars, all, length - chars.Count);

                // Shuffle, then retry while a repetition rule is broken.
                for (int attempt = 0; ; attempt++)
                {
                    for (int i = chars.Count - 1; i > 0; i--)
                    {
                        int j = Next(rng, i + 1);
                        char t = chars[i]; chars[i] = chars[j]; chars[j] = t;
                    }
                    string password = new string(chars.ToArray());
                    string error;
                    if (PasswordQualityValidator.Validate(password, quality, out error) || attempt >= 100)
                        return password;
                }
            }
        }

        private static void Add(RandomNumberGenerator rng, List<char> chars, string alphabet, int count)
        {
            for (int i = 0; i < count; i++)
                chars.Add(alphabet[Next(rng, alphabet.Length)]);
        }

        private static int Next(RandomNumberGenerator rng, int max)
        {
            byte[] b = new byte[4];
            rng.GetBytes(b);
            return (int)(BitConverter.ToUInt32(b, 0) % (uint)max);
        }
    }
}
