/*
 * Defines the format-time parameter set for a Laser applet, plus a small resource lookup used for
 * error texts. The constructor registers each parameter with a name, a value type, a default
 * written as a string and a description. String and integer entries also get a lower and an upper
 * bound, while boolean entries get none. The groups cover admin and user PINs with their
 * complexity and retry rules, PIN caching and expiry, biometric enrollment, and a separate DS PIN
 * and DS PUK set. Localizator turns message keys such as E_WRONG_PIN into the localized texts
 * thrown by the authentication classes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI;


namespace Aladdin.CAPI.SCard.Laser
{
	/// <summary>
	/// Names Item as the type's default member for callers that look it up through reflection.
	/// </summary>
	[DefaultMember("Item")]
	public class CFormatParamsLaser : FormatParams
	{
        public CFormatParamsLaser() : base()
        {
            // The admin PIN defaults to eight zeros, and the trailing pair 4, 16 bounds its
            // length.
            Add(new AppletFormatParam("soPIN", AppletFormatParamType.String, "00000000", null, "Admin pin", 4, 16));
            // Empty by default; the description says it is needed only when the token is already
            // initialized with admin PIN authentication.
            Add(new AppletFormatParam("currentSOPIN", AppletFormatParamType.String, "", null, "Current admin pin. Should be set, if token already initialized with PIN SO authentication type", 4, 16));
            // The label is bounded from 1 to 32, wider than the PIN fields, and its default is
            // non-empty.
            Add(new AppletFormatParam("label", AppletFormatParamType.String, "JaCarta PKI", null, "Token label", 1, 32));
            // Boolean defaults are written as the strings "true" and "false" and carry no range.
            Add(new AppletFormatParam("initUserPIN", AppletFormatParamType.Boolean, "true", null, "Whether to Set user pin"));
            Add(new AppletFormatParam("userPIN", AppletFormatParamType.String, "11111111", null, "User pin", 4, 16));
            Add(new AppletFormatParam("setComplexity", AppletFormatParamType.Boolean, "false", "", "Whether to set complexity (or advanced) params. User and admin (so) pin should conform to complexity rules, or initialization fill fail."));
            // Despite the name this is an integer selector from 1 to 5. The description maps 1 to
            // PIN, 2 to challenge-response, 3 to biometric, 4 to PIN or biometric and 5 to PIN and
            // biometric; the default is 1.
            Add(new AppletFormatParam("userIsBiometric", AppletFormatParamType.Int, "1", null, "pin type: 1-5: pin/chal-resp/bio/pin or bio/pin and bio", 1, 5));
            // maxChars and minChars share the 4 to 16 range, and their defaults of 16 and 4 admit
            // every length in it. The character-class minimums below default to 0, so none is
            // required by default.
            Add(new AppletFormatParam("maxChars", AppletFormatParamType.Int, "16", null, "Max number of chars in user pin", 4, 16));
            Add(new AppletFormatParam("minChars", AppletFormatParamType.Int, "4", null, "Min number of chars in user pin", 4, 16));
            Add(new AppletFormatParam("minNum", AppletFormatParamType.Int, "0", null, "Min number of numbers in user pin", 0, 16));
            Add(new AppletFormatParam("minAlphaNumeric", AppletFormatParamType.Int, "0", null, "Min alphanumeric chars in user pin", 0, 16));
            Add(new AppletFormatParam("minNonAlphaNumeric", AppletFormatParamType.Int, "0", null, "Min non alphanumeric chars in user pin", 0, 16));
            Add(new AppletFormatParam("minLower", AppletFormatParamType.Int, "0", null, "Min lowercase chars in user pin", 0, 16));
            Add(new AppletFormatParam("minUpper", AppletFormatParamType.Int, "0", null, "Min uppercase chars in user pin", 0, 16));
            Add(new AppletFormatParam("minAlphaBetic", AppletFormatParamType.Int, "0", null, "Min alphabetic chars in user pin", 0, 16));
            // Unblock and attempt limits fit 0 to 15 or 1 to 15. By default the user gets 10
            // failed attempts, and the unblock setting is 0.
            Add(new AppletFormatParam("maxUnblockUser", AppletFormatParamType.Int, "0", null, "Max unblocks of user pin. Not valid for biometric.", 0, 15));
            Add(new AppletFormatParam("maxAttemptsUser", AppletFormatParamType.Int, "10", null, "Max failed user pin attempts before pin lock", 1, 15));
            // The description says this must be false when initUserPIN is true; the defaults, true
            // and false, already satisfy that.
            Add(new AppletFormatParam("userMustChange", AppletFormatParamType.Boolean, "false", null, "User must change pin after next logon. Should be false if initUserPin is true (or it will fail)"));
            // Challenge-response applies only to the admin side, which matches CLaserAuth handling
            // challenge-response only for the admin role.
            Add(new AppletFormatParam("adminIsChalRes", AppletFormatParamType.Boolean, "false", null, "Whether to user challenge-response instead of admin pin"));
            // The admin rules repeat the user set with an A suffix and the same ranges. One
            // difference is that the admin default allows only 1 failed attempt, against 10 for
            // the user.
            Add(new AppletFormatParam("maxCharsA", AppletFormatParamType.Int, "16", null, "Max number of chars in admin pin", 4, 16));
            Add(new AppletFormatParam("minCharsA", AppletFormatParamType.Int, "4", null, "Min number of chars in admin pin", 4, 16));
            Add(new AppletFormatParam("minNumA", AppletFormatParamType.Int, "0", null, "Min number of numbers in admin pin", 0, 16));
            Add(new AppletFormatParam("minAlphaNumericA", AppletFormatParamType.Int, "0", null, "Min alphanumeric chars in admin pin", 0, 16));
            Add(new AppletFormatParam("minNonAlphaNumericA", AppletFormatParamType.Int, "0", null, "Min non alphanumeric chars in admin pin", 0, 16));
            Add(new AppletFormatParam("minLowerA", AppletFormatParamType.Int, "0", null, "Min lowercase chars in admin pin", 0, 16));
            Add(new AppletFormatParam("minUpperA", AppletFormatParamType.Int, "0", null, "Min uppercase chars in admin pin", 0, 16));
            Add(new AppletFormatParam("minAlphaBeticA", AppletFormatParamType.Int, "0", null, "Min alphabetic chars in admin pin", 0, 16));
            Add(new AppletFormatParam("maxAttemptsUserA", AppletFormatParamType.Int, "1", null, "Max failed admin pin attempts before pin lock", 1, 15));
            // Both time limits take 0 to 9999, with 0 meaning no limit. For example, deltaInDays
            // set to 90 expires the PIN after 90 days, per the description.
            Add(new AppletFormatParam("deltaInMinutes", AppletFormatParamType.Int, "0", null, "The time for which the PIN is cached in minutes. 0 - no limitation", 0, 9999));
            Add(new AppletFormatParam("deltaInDays", AppletFormatParamType.Int, "0", null, "The time after which the PIN is expired in days. 0 - no limitation", 0, 9999));
            // History sizes range from 0 to 255, the full span of one byte, and 0 keeps no
            // history.
            Add(new AppletFormatParam("userPinHistoryCount", AppletFormatParamType.Int, "0", null, "User pin history size. 0 - no history", 0, 255));
            Add(new AppletFormatParam("adminPinHistoryCount", AppletFormatParamType.Int, "0", null, "Admin pin history size. 0 - no history", 0, 255));
            // Image quality runs from 0 to 100 and defaults to 51.
            Add(new AppletFormatParam("imageQuality", AppletFormatParamType.Int, "51", null, "Biometric image quality", 0, 100));
            // The default 214748 is the description's 1:10000 entry. The bounds 2147 and 21474836
            // are its listed values for 1:1000000 and 1:100.
            Add(new AppletFormatParam("enrollmentPurpose", AppletFormatParamType.Int, "214748", null, "FAR value: 21474836 – 1:100, 2147483 – 1:1000, 214748 – 1:10000, 21474 – 1:100000, 2147 – 1:1000000", 2147, 21474836));
            // Up to 10 fingers can be enrolled, with 1 by default. For the biometric unblock
            // limit, the description treats 0 as no limitation.
            Add(new AppletFormatParam("maxBioFingers", AppletFormatParamType.Int, "1", null, "Maximum number of enrolled fingers for biometric", 1, 10));
            Add(new AppletFormatParam("maxUnblockBio", AppletFormatParamType.Int, "0", null, "Max unblock of biometric KO, 0 - no limitation", 0, 15));
            Add(new AppletFormatParam("userMustChangeAfterUnlock", AppletFormatParamType.Boolean, "false", null, "Whether to force user to change its pin after it is unlocked"));
            // These locals only supply defaults for the occurrence and sequence rules and the DS
            // PUK lengths. ToString turns each into default text, so 16 becomes "16".
            int maxOccurence = 16, maxSequence = 16, maxAdminOccurence = 16, maxAdminSequence = 16;
            int occurenceDSPIN = 16;
            int sequenceDSPIN = 16;
            int maxCharsDSPUK = 16;
            int minCharsDSPUK = 4;
            int occurenceDSPUK = 16;
            int sequenceDSPUK = 16;

            // These rules default to 16, the top of their 0 to 16 range, so at the defaults no PIN
            // within the 16-character maximum can exceed them.
            Add(new AppletFormatParam("occurrence", AppletFormatParamType.Int, maxOccurence.ToString(), null, "Max occurrences of any char in user pin", 0, 16));
            Add(new AppletFormatParam("sequence", AppletFormatParamType.Int, maxSequence.ToString(), null, "Max number of subsequent equal chars in user pin", 0, 16));
            Add(new AppletFormatParam("occurrenceA", AppletFormatParamType.Int, maxAdminOccurence.ToString(), null, "Max occurrences of any char in admin pin", 0, 16));
            Add(new AppletFormatParam("sequenceA", AppletFormatParamType.Int, maxAdminSequence.ToString(), null, "Max number of subsequent equal chars in admin pin", 0, 16));
            // From here the DS entries mirror the user and admin groups with DSPIN and DSPUK
            // suffixes; dsSupport defaults to false.
            Add(new AppletFormatParam("dsSupport", AppletFormatParamType.Boolean, "false", null, "Whether to enable DS support"));
            // Key counts for both sizes range from 2 to 4 and default to the minimum of 2.
            Add(new AppletFormatParam("max1024DSKeys", AppletFormatParamType.Int, "2", null, "Max number of 1024 DS keys, min: 2", 2, 4));
            Add(new AppletFormatParam("max2048DSKeys", AppletFormatParamType.Int, "2", null, "Max number of 2048 DS keys, min: 2", 2, 4));
            Add(new AppletFormatParam("maxCharsDSPIN", AppletFormatParamType.Int, "16", null, "Max number of chars in DS pin", 4, 16));
            Add(new AppletFormatParam("minCharsDSPIN", AppletFormatParamType.Int, "4", null, "Min number of chars in DS pin", 4, 16));
            Add(new AppletFormatParam("minNumDSPIN", AppletFormatParamType.Int, "0", null, "Min number of numbers in DS pin", 0, 16));
            Add(new AppletFormatParam("minAlphaNumericDSPIN", AppletFormatParamType.Int, "0", null, "Min alphanumeric chars in DS pin", 0, 16));
            Add(new AppletFormatParam("minNonAlphaNumericDSPIN", AppletFormatParamType.Int, "0", null, "Min non alphanumeric chars in DS pin", 0, 16));
            Add(new AppletFormatParam("minLowerDSPIN", AppletFormatParamType.Int, "0", null, "Min lowercase chars in DS pin", 0, 16));
            Add(new AppletFormatParam("minUpperDSPIN", AppletFormatParamType.Int, "0", null, "Min uppercase chars in DS pin", 0, 16));
            Add(new AppletFormatParam("minAlphaBeticDSPIN", AppletFormatParamType.Int, "0", null, "Min alphabetic chars in DS pin", 0, 16));
            Add(new AppletFormatParam("occurrenceDSPIN", AppletFormatParamType.Int, occurenceDSPIN.ToString(), null, "Max occurrences of any char in DS pin", 0, 16));
            Add(new AppletFormatParam("sequenceDSPIN", AppletFormatParamType.Int, sequenceDSPIN.ToString(), null, "Max number of subsequent equal chars in DS pin", 0, 16));
            Add(new AppletFormatParam("maxUnblockUserDSPIN", AppletFormatParamType.Int, "0", null, "Max unblocks of DS pin.", 0, 15));
            // The DS PIN allows 1 failed attempt by default and the DS PUK allows 3, both within 1
            // to 15.
            Add(new AppletFormatParam("maxAttemptsUserDSPIN", AppletFormatParamType.Int, "1", null, "Max failed DS pin attempts before pin lock", 1, 15));
            Add(new AppletFormatParam("maxCharsDSPUK", AppletFormatParamType.Int, maxCharsDSPUK.ToString(), null, "Max number of chars in DS PUK", 4, 16));
            Add(new AppletFormatParam("minCharsDSPUK", AppletFormatParamType.Int, minCharsDSPUK.ToString(), null, "Min number of chars in DS PUK", 4, 16));
            Add(new AppletFormatParam("minNumDSPUK", AppletFormatParamType.Int, "0", null, "Min number of numbers in DS PUK", 0, 16));
            Add(new AppletFormatParam("minAlphaNumericDSPUK", AppletFormatParamType.Int, "0", null, "Min alphanumeric chars in DS PUK", 0, 16));
            Add(new AppletFormatParam("minNonAlphaNumericDSPUK", AppletFormatParamType.Int, "0", null, "Min non alphanumeric chars in DS PUK", 0, 16));
            Add(new AppletFormatParam("minLowerDSPUK", AppletFormatParamType.Int, "0", null, "Min lowercase chars in DS PUK", 0, 16));
            Add(new AppletFormatParam("minUpperDSPUK", AppletFormatParamType.Int, "0", null, "Min uppercase chars in DS PUK", 0, 16));
            Add(new AppletFormatParam("minAlphaBeticDSPUK", AppletFormatParamType.Int, "0", null, "Min alphabetic chars in DS PUK", 0, 16));
            Add(new AppletFormatParam("occurrenceDSPUK", AppletFormatParamType.Int, occurenceDSPUK.ToString(), null, "Max occurrences of any char in DS PUK", 0, 16));
            Add(new AppletFormatParam("sequenceDSPUK", AppletFormatParamType.Int, sequenceDSPUK.ToString(), null, "Max number of subsequent equal chars in DS PUK", 0, 16));
            Add(new AppletFormatParam("maxUnblockUserDSPUK", AppletFormatParamType.Int, "0", null, "Max unblocks of DS PUK.", 0, 15));
            Add(new AppletFormatParam("maxAttemptsUserDSPUK", AppletFormatParamType.Int, "3", null, "Max failed DS PUK attempts before pin lock", 1, 15));
            Add(new AppletFormatParam("dSSynchOption", AppletFormatParamType.Boolean, "false", null, "Sync user pin with ds pin no/synch"));
            // An integer code from 0 to 2: per the description, 0 means not cached, 1 means cache
            // and prompt, and 2 means cached. The default is 0.
            Add(new AppletFormatParam("dSVerificationPolicy", AppletFormatParamType.Int, "0", null, "0 - 2: DS pin: not cached/cache&prompt/cached", 0, 2));
            Add(new AppletFormatParam("wipeAppletOnly", AppletFormatParamType.Boolean, "false", null, "Wipe applet without initialization"));
            // The DS PIN and DS PUK defaults repeat the user and admin PIN defaults, eight ones
            // and eight zeros, with the same 4 to 16 bounds.
            Add(new AppletFormatParam("dSPIN", AppletFormatParamType.String, "11111111", null, "DS PIN", 4, 16));
            Add(new AppletFormatParam("dSPUK", AppletFormatParamType.String, "00000000", null, "DS PUK", 4, 16));
        }
    };

	/// <summary>
	/// Looks up the localized texts used in the exceptions thrown by the authentication classes.
	/// </summary>
	class Localizator
	{
		static System.Resources.ResourceManager m_ResourceManager;

		static Localizator()
		{
			// Built once from the Message resources embedded in this assembly. If the base name
			// does not match an embedded resource, lookups throw MissingManifestResourceException.
			m_ResourceManager = new System.Resources.ResourceManager("Aladdin.CAPI.SCard.Laser.Message", typeof(Localizator).Assembly);
		}

		public static string GetString(string strName)
		{
			// Uses the current UI culture with ResourceManager's usual fallback; a key missing
			// from every culture yields null.
			return m_ResourceManager.GetString(strName);
		}
	}
}
