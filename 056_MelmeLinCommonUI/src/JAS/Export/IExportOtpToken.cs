/*
 * An OTP token exporter that describes its name, file type and format, writes tokens to a file and
 * collects the errors.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.JAS;

namespace MelmeLin.Common.UI.JAS.Export
{
	public enum ExportFormat
	{
		None,
		XML,
		DAT
	}

	public interface IExportOtpToken
	{
		string Name { get; }
		string Description { get; }
		string FileDescription { get; }
		string FileExtension { get; }
		ExportFormat Format { get; }

		void Export(string filename, List<TokenWithOtp> tokensWithOtp);
		List<System.Exception> Errors { get; }
	}
}
