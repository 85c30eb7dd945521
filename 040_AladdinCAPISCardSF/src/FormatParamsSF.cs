/*
 * Builds the fixed parameter set used to format an SF token, registering every entry from the
 * constructor in the order written. Each entry gives a name, a value type (String, Boolean or
 * Int), two preset values, a description, and sometimes a trailing pair of numbers. The entries
 * cover the current and new admin keys, the MKT and MKM values, the user PIN and its policy, the
 * scenario flags, personal and host fields, the label, journal and partition settings, and the
 * administrator-token settings. Nothing is read or checked here; consumers find entries by name
 * through the inherited collection.
 */
using System;
using Aladdin.CAPI.SCard.SF.Localization;

namespace Aladdin.CAPI.SCard.SF
{
  /// <summary>
  /// All behaviour comes from the FormatParams base; this subclass only fills the collection.
  /// </summary>
  public class FormatParamsSF: Aladdin.CAPI.FormatParams
  {
    /// <summary>
    /// Each call adds one entry, so a new instance always starts with the full list in this order.
    /// </summary>
    public FormatParamsSF()
    {
        // Key entries pass 64 for both trailing numbers, so only one length fits the bound rather
        // than a range. The same 64-character preset is used for both values of the current and
        // new admin key.
        Add(new Aladdin.CAPI.AppletFormatParam("currentSOPIN", Aladdin.CAPI.AppletFormatParamType.String, "3030303030303030303030303030303030303030303030303030303030303030", "3030303030303030303030303030303030303030303030303030303030303030", "Current admin key.", 64, 64));
        Add(new Aladdin.CAPI.AppletFormatParam("soPIN", Aladdin.CAPI.AppletFormatParamType.String, "3030303030303030303030303030303030303030303030303030303030303030", "3030303030303030303030303030303030303030303030303030303030303030", "New admin key", 64, 64));
        // MKT and MKM get null for both preset values, so no default exists and the caller must
        // supply them.
        Add(new Aladdin.CAPI.AppletFormatParam("mkt", Aladdin.CAPI.AppletFormatParamType.String, null, null, "MKT", 64, 64));
        Add(new Aladdin.CAPI.AppletFormatParam("mkm", Aladdin.CAPI.AppletFormatParamType.String, null, null, "MKM", 64, 64));
        // The user PIN has a preset first value but a null second one, unlike the admin keys,
        // which repeat the same string in both places. Its trailing pair 4..16 is wider than the
        // pinLen range below.
        Add(new Aladdin.CAPI.AppletFormatParam("userPIN", Aladdin.CAPI.AppletFormatParamType.String, "1234567890", null, "User PIN of the authentication applet", 4, 16));
        Add(new Aladdin.CAPI.AppletFormatParam("userMustChange", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", null, "User must change PIN"));
        // pinLen is an Int whose preset "6" sits at the lower end of its 6..13 pair.
        Add(new Aladdin.CAPI.AppletFormatParam("pinLen", Aladdin.CAPI.AppletFormatParamType.Int, "6", null, "Minimal user pin length", 6, 13));
        // These four Boolean flags match the character-class fields in the user PIN policy that
        // InfoSF reads back: digits, special, lower and upper.
        Add(new Aladdin.CAPI.AppletFormatParam("numbers", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", null, "Number chars"));
        Add(new Aladdin.CAPI.AppletFormatParam("special", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", null, "Special chars"));
        Add(new Aladdin.CAPI.AppletFormatParam("lower", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", null, "Lower case chars"));
        Add(new Aladdin.CAPI.AppletFormatParam("upper", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", null, "Upper case chars"));
        // The scenario flags all default to "false". Each has its own name, so the repeated
        // description texts do not merge them.
        Add(new Aladdin.CAPI.AppletFormatParam("changeSoPinScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Change SO pin scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("setInfoScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Set info scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("deinitScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Deinit scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("deinitLogSystemScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Deinit log system scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("writeSecureLogScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Write secure log scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("initLogSystemScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Init log system scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("markScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Init scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("initAdminScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Init scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("initUserScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Init scenario' flag"));
        // writeLogScenario has a null second value, while the scenario flags around it use
        // "false".
        Add(new Aladdin.CAPI.AppletFormatParam("writeLogScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", null, "Enable 'Deinit log system scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("writeISOAdminScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Write iso to adtiminsitrator token scenario' flag"));
        Add(new Aladdin.CAPI.AppletFormatParam("writeISOUserScenario", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Enable 'Write iso to user token scenario' flag"));
        // The personal fields are free strings with empty presets and no trailing bounds.
        Add(new Aladdin.CAPI.AppletFormatParam("fullName", Aladdin.CAPI.AppletFormatParamType.String, "", "", "Full name"));
        Add(new Aladdin.CAPI.AppletFormatParam("militaryUnit", Aladdin.CAPI.AppletFormatParamType.String, "", "", "Military unit"));
        Add(new Aladdin.CAPI.AppletFormatParam("militaryRank", Aladdin.CAPI.AppletFormatParamType.String, "", "", "Military rank"));
        Add(new Aladdin.CAPI.AppletFormatParam("positionHeld", Aladdin.CAPI.AppletFormatParamType.String, "", "", "Position held"));
        Add(new Aladdin.CAPI.AppletFormatParam("personalNumber", Aladdin.CAPI.AppletFormatParamType.String, "", "", "Personal number"));
        // Only the label has a 1..32 pair, which agrees with the 32-character limit in its own
        // description.
        Add(new Aladdin.CAPI.AppletFormatParam("label", Aladdin.CAPI.AppletFormatParamType.String, "JaCarta SF GOST", "JaCarta SF GOST", "Token label (32 chars max)", 1, 32));
        // Journal settings come in matching triples (NSD, CCID, secure): a blockable flag here and
        // an Int size just below.
        Add(new Aladdin.CAPI.AppletFormatParam("nsdBlockable", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Blockable NSD journal"));
        Add(new Aladdin.CAPI.AppletFormatParam("ccidBlockable", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Blockable CCID journal"));
        Add(new Aladdin.CAPI.AppletFormatParam("secureBlockable", Aladdin.CAPI.AppletFormatParamType.Boolean, "false", "false", "Blockable secure journal"));
        // Sizes and times are Int entries with a preset of "0" for both values.
        Add(new Aladdin.CAPI.AppletFormatParam("nsdSize", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "NSD journal size"));
        Add(new Aladdin.CAPI.AppletFormatParam("ccidSize", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "CCID journal size"));
        Add(new Aladdin.CAPI.AppletFormatParam("secureSize", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Secure journal size"));
        Add(new Aladdin.CAPI.AppletFormatParam("envoronmentTime", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Envoronment time"));
        Add(new Aladdin.CAPI.AppletFormatParam("initTime", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Init log system time"));
        // The MAC preset is stored as a 12-character string, the same in both values.
        Add(new Aladdin.CAPI.AppletFormatParam("mac", Aladdin.CAPI.AppletFormatParamType.String, "FFFFFFFFFFFF", "FFFFFFFFFFFF", "High six bytes of the MAC address "));
        Add(new Aladdin.CAPI.AppletFormatParam("hostName", Aladdin.CAPI.AppletFormatParamType.String, "", "", "Host name"));
        Add(new Aladdin.CAPI.AppletFormatParam("userName", Aladdin.CAPI.AppletFormatParamType.String, "", "", "User name"));
        // The partition sizes and cryptoType are Ints that default to zero.
        Add(new Aladdin.CAPI.AppletFormatParam("hiddenCDROMSize", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Hidden CD-ROM size"));
        Add(new Aladdin.CAPI.AppletFormatParam("openCDROMSize", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Open CD-ROM size"));
        Add(new Aladdin.CAPI.AppletFormatParam("openRWSize", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Open CD-RW size"));
        Add(new Aladdin.CAPI.AppletFormatParam("cryptoType", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Type of encryption algorithm for private partitions"));
        // The administrator-token key follows the same pattern as the admin keys above: a
        // 64-character preset with a 64/64 bound.
        Add(new Aladdin.CAPI.AppletFormatParam("adminTokenSOPIN", Aladdin.CAPI.AppletFormatParamType.String, "3030303030303030303030303030303030303030303030303030303030303030", "3030303030303030303030303030303030303030303030303030303030303030", "Administrator key of administrator token.", 64, 64));
        Add(new Aladdin.CAPI.AppletFormatParam("adminTokenUserPin", Aladdin.CAPI.AppletFormatParamType.String, "1234567890", "1234567890", "Administrator key of administrator token.", 64, 64));
        // The administrator token ID, like MKT and MKM, has no preset and must be supplied.
        Add(new Aladdin.CAPI.AppletFormatParam("adminTokenID", Aladdin.CAPI.AppletFormatParamType.String, null, null, "Administrator token identificator.", 64, 64));
        Add(new Aladdin.CAPI.AppletFormatParam("mkSetIndex", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Master key set index on the administrator token."));
        // Both ISO file path entries are declared as Int, not String.
        Add(new Aladdin.CAPI.AppletFormatParam("openISOFilePath", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Open ISO file path"));
        Add(new Aladdin.CAPI.AppletFormatParam("hiddenISOFilePath", Aladdin.CAPI.AppletFormatParamType.Int, "0", "0", "Hidden ISO file path"));
    }
  }
}
