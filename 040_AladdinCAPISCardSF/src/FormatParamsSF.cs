using System;
using Aladdin.CAPI.SCard.SF.Localization;

namespace Aladdin.CAPI.SCard.SF
{
  /// <summary>
  /// Format parameter set for the SF applet; each entry gives name, type, two default values,
  /// caption and, where present, a minimum and maximum length or value.
  /// </summary>
  public class FormatParamsSF: Aladdin.CAPI.SCard.PKCS11.FormatParams
  {
    public FormatParamsSF()
    {
        // Admin keys are 64-character strings, so the minimum and maximum are both 64 and shorter
        // or longer input falls outside the allowed range.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("currentSOPIN", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "3030303030303030303030303030303030303030303030303030303030303030", "3030303030303030303030303030303030303030303030303030303030303030", "Current admin key.", 64, 64));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("soPIN", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "3030303030303030303030303030303030303030303030303030303030303030", "3030303030303030303030303030303030303030303030303030303030303030", "New admin key", 64, 64));
        // The master key parameters have no defaults, so a value has to be supplied for them when
        // formatting.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("mkt", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, null, null, "MKT", 64, 64));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("mkm", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, null, null, "MKM", 64, 64));
        // The user PIN accepts 4 to 16 characters; only the first default slot is filled, the
        // second is null.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("userPIN", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "1234567890", null, "User PIN of the authentication applet", 4, 16));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("userMustChange", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", null, "User must change PIN"));
        // Minimal PIN length is numerical and bounded to 6..13, with 6 as the default.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("pinLen", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "6", null, "Minimal user pin length", 6, 13));
        // The four character-class flags below default to false, so no class is required by
        // default.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("numbers", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", null, "Number chars"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("special", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", null, "Special chars"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("lower", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", null, "Lower case chars"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("upper", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", null, "Upper case chars"));
        // Scenario flags are all off in both default slots unless the caller turns them on.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("changeSoPinScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Change SO pin scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("setInfoScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Set info scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("deinitScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Deinit scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("deinitLogSystemScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Deinit log system scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("writeSecureLogScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Write secure log scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("initLogSystemScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Init log system scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("markScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Init scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("initAdminScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Init scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("initUserScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Init scenario' flag"));
        // Unlike the other scenario flags, this one has null in its second default slot.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("writeLogScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", null, "Enable 'Deinit log system scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("writeISOAdminScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Write iso to adtiminsitrator token scenario' flag"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("writeISOUserScenario", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Enable 'Write iso to user token scenario' flag"));
        // Owner description fields default to empty strings in both slots.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("fullName", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "Full name"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("militaryUnit", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "Military unit"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("militaryRank", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "Military rank"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("positionHeld", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "Position held"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("personalNumber", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "Personal number"));
        // The label must be 1 to 32 characters long, matching the caption.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("label", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "JaCarta SF GOST", "JaCarta SF GOST", "Token label (32 chars max)", 1, 32));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("nsdBlockable", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Blockable NSD journal"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("ccidBlockable", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Blockable CCID journal"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("secureBlockable", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.BOOL, "false", "false", "Blockable secure journal"));
        // Journal sizes are LIST values with "0" as the default in both slots.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("nsdSize", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.LIST, "0", "0", "NSD journal size"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("ccidSize", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.LIST, "0", "0", "CCID journal size"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("secureSize", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.LIST, "0", "0", "Secure journal size"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("envoronmentTime", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Envoronment time"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("initTime", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Init log system time"));
        // Twelve hex digits give the six bytes named in the caption.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("mac", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "FFFFFFFFFFFF", "FFFFFFFFFFFF", "High six bytes of the MAC address "));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("hostName", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "Host name"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("userName", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "", "", "User name"));
        // Drive sizes default to 0 in both slots.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("hiddenCDROMSize", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Hidden CD-ROM size"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("openCDROMSize", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Open CD-ROM size"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("openRWSize", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Open CD-RW size"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("cryptoType", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Type of encryption algorithm for private partitions"));
        // These values identify the administrator token; its key uses the same 64-character rule
        // as the admin keys above.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("adminTokenSOPIN", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "3030303030303030303030303030303030303030303030303030303030303030", "3030303030303030303030303030303030303030303030303030303030303030", "Administrator key of administrator token.", 64, 64));
        // This entry is also bounded to 64..64 characters, so its 10-character default lies
        // outside that range.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("adminTokenUserPin", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, "1234567890", "1234567890", "Administrator key of administrator token.", 64, 64));
        // The administrator token ID has no default and is bounded to 64 characters.
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("adminTokenID", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.STRING, null, null, "Administrator token identificator.", 64, 64));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("mkSetIndex", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Master key set index on the administrator token."));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("openISOFilePath", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Open ISO file path"));
        Add(new Aladdin.CAPI.SCard.PKCS11.AppletFormatParam("hiddenISOFilePath", Aladdin.CAPI.SCard.PKCS11.AppletFormatParamType.NUMERICAL, "0", "0", "Hidden ISO file path"));
    }
  }
}
