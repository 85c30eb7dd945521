/*
 * Checks two import readers. The CSV reader for messaging tokens runs on a temporary file with a
 * repeated phone-number column. The DAT parser runs on a path that does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelmeLin.Common.UI.JAS.Import;
using Xunit;

namespace MelmeLin.Common.UI.Tests
{
    public class ImportTests
    {
        [Fact]
        public void MessagingTokensFromCsv_KeepEveryPhoneNumberColumn()
        {
            string file = Path.GetTempFileName();
            // The header repeats PhoneNumber. Each value is expected back with only its digits, in
            // column order, so "+7 (900) 123-45-67" becomes "79001234567".
            File.WriteAllLines(file, new[] { "UserName;PhoneNumber;PhoneNumber", "ivanov;+7 (900) 123-45-67;8-800-100" });
            try
            {
                var tokens = ImportHelper.ReadMessagingTokensFromCsv(file, ";");

                Assert.Equal("ivanov", Assert.Single(tokens).UserName);
                Assert.Equal(new[] { "79001234567", "8800100" }, tokens[0].PhoneNumbers);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DatFileThatCannotBeRead_FailsTheParse()
        {
            var helper = new ImportDatHelper(new List<string> { "Serial" });

            // A random GUID name under the temp folder never exists. Parsing it must throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => helper.ParseImportFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat")));
        }
    }
}
