/*
 * Declares the five parameters, with defaults, that the format service's Execute reads: current SO
 * PIN, new SO PIN, user PIN, token label and whether to set the user PIN. The names must match
 * those lookups exactly, since Execute reads each value by its name.
 */
namespace Aladdin.CAPI.SCard.Cryptotoken
{
	/// <summary>
	/// Параметры форматирования апплета.
	/// </summary>
	public class FormatParamsCryptotoken : FormatParams
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public FormatParamsCryptotoken()
		{
            this.Add(new AppletFormatParam("currentSOPIN", AppletFormatParamType.String, "1234567890"
                                            , string.Empty, "Current so pin", 6,32));
            this.Add(new AppletFormatParam("soPIN", AppletFormatParamType.String, "1234567890"
                                            , string.Empty, "New/current SO PIMN", 6,32));
            this.Add(new AppletFormatParam("userPIN", AppletFormatParamType.String, "1234567890"
                                            , string.Empty, "New user PIN", 6,32));
			this.Add(new AppletFormatParam("label", AppletFormatParamType.String, "JaCarta ГОСТ"
												, string.Empty, "Token label", 1, 32));
            // Stored with a text default but read as a boolean by Execute.
            this.Add(new AppletFormatParam("initUserPIN", AppletFormatParamType.Boolean, "true"
                                                , string.Empty, "Whether to init user PIN"));
        }
	}
}
