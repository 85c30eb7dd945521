/*
 * An OTP token importer that describes its name, file type and format, reads a file into an
 * OtpTokenCollection and collects the errors.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.JAS;

namespace MelmeLin.Common.UI.JAS.Import
{
	public enum ImportFormat
	{
		None,
		XML,
		DAT
	}

	public interface IImportOtpToken
	{
		string Name { get; }
		string Description { get; }
		string FileDescription { get; }
		string FileExtension { get; }
		ImportFormat Format { get; }

		void Import(string filename);
		OtpTokenCollection OtpTokens { get; }
		List<System.Exception> Errors { get; }
	}
}
