/*
 * Reads a line-oriented registration text file and fills a VipNetRegInfo from lines beginning with
 * "Date", "Serial number" or "Expiration date". Each value is the text after the label, trimmed,
 * and other lines are ignored.
 */
using System;
using System.Globalization;
using System.IO;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.VipNet
{
    public class VipNetRegInfoParser
    {
        public VipNetRegInfo Parse(string path)
        {
            // FileMode.Open throws if the file does not exist.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return Parse(fs);
            }
        }

        public VipNetRegInfo Parse(Stream stream)
        {
            var result = new VipNetRegInfo();

            // Disposing the reader also closes the stream the caller passed in.
            using (var sr = new StreamReader(stream))
            {
                while (!sr.EndOfStream)
                {
                    var line = sr.ReadLine();

                    if (!string.IsNullOrEmpty(line))
                    {
                        // Prefix checks are case-sensitive, and a later matching line overwrites
                        // an earlier value.
                        if (line.StartsWith("Date"))
                        {
                            result.Date = ParseDate(line.Remove(0, "Date".Length).Trim());
                        }

                        if (line.StartsWith("Serial number"))
                        {
                            result.SerialNumber = line.Remove(0, "Serial number".Length).Trim();
                        }

                        if (line.StartsWith("Expiration date"))
                        {
                            var expDate = line.Remove(0, "Expiration date".Length).Trim();

                            // Only the exact, case-sensitive text "never expire" yields null.
                            // Anything else must parse as a date.
                            result.ExpirationDate = string.Equals(expDate, "never expire") ? null : ParseDate(expDate);
                        }
                    }
                }
            }

            return result;
        }

        private static DateTime? ParseDate(string dateStr)
        {
            // Requires two-digit day, two-digit month and four-digit year separated by dots. Any
            // other text throws FormatException out of Parse.
            return DateTime.ParseExact(dateStr, "dd.MM.yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None);
        }
    }
}
