/*
 * Runs the token PIN validators from the client UI plug-ins against profiles built in code, inside
 * ProgramHost. Check gets the validator for an applet, takes its rules from the profile when
 * ValidatePIN says to, and writes one True or False per PIN. The applets' results are joined into
 * a single string, which the test compares whole.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common.Passwords;
using Xunit;

namespace MelmeLin.Cryptography.Tests
{
    public class PinQualityTests
    {
        [Fact]
        public void TokenPluginRulesAcceptAndRefusePins()
        {
            // Applets are split by "|", and each lists its PINs' results in the order they were
            // given; any change in rules or order shifts this string.
            Assert.Equal("PRO CardOS:False,False,True,False|LASER:False,True,False,False|Cryptotoken:True", ProgramHost.Run(CheckPins));
        }

        // As the token PIN page does: the applet's validator from the client UI's plug-ins, its
        // rules from the init profile.
        private static void CheckPins()
        {
            // Validators come from the plug-ins registered for the "ClientUI" extension point.
            var manager = new ExtensionManager("ClientUI");
            // Profile values are code/value pairs; each applet's validator reads the codes it
            // knows from them.
            Profile pro = NewProfile(Tuple.Create("pinLen", (object)6), Tuple.Create("mixChars", (object)false),
                Tuple.Create("numbers", (object)2), Tuple.Create("upper", (object)1), Tuple.Create("repeated", (object)2));
            Profile laser = NewProfile(Tuple.Create("minChars", (object)4), Tuple.Create("maxChars", (object)8),
                Tuple.Create("setComplexity", (object)true), Tuple.Create("minUpper", (object)1), Tuple.Create("minNum", (object)0));
            ProgramHost.Return(string.Join("|",
                Check(manager, "PRO CardOS", pro, "abc12", "abcdef", "abcde1", "aaab12"),
                Check(manager, "LASER", laser, "abcd", "Abcd", "Abcdé", "Abcdefghi"),
                Check(manager, "Cryptotoken", pro, "1")));
        }

        private static string Check(ExtensionManager manager, string applet, Profile profile, params string[] pins)
        {
            IPINQualityValidatorExtension validator = manager.GetExtension<IPINQualityValidatorExtension>("PIN_VALIDATOR_" + applet);
            // When ValidatePIN is false no rules are read, quality stays null, and the line below
            // counts every PIN as accepted.
            PasswordQuality quality = validator.ValidatePIN() ? validator.GetPINQuality(profile) : null;
            string error;
            // error is required by the out parameter but is not read.
            return applet + ":" + string.Join(",", pins.Select(pin => quality == null || PasswordQualityValidator.Validate(pin, quality, out error)));
        }

        private static Profile NewProfile(params Tuple<string, object>[] values)
        {
            // ValuesObj takes an array, so the pairs are mapped to ProfileValue items and
            // materialized.
            return new Profile { ValuesObj = values.Select(v => new ProfileValue { Code = v.Item1, Value = v.Item2 }).ToArray() };
        }
    }
}
