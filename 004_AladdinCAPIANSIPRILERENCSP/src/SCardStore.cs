/*
 * Binds a smart-card store to the shared password cache. It adds two CSP-specific helpers: one
 * writes a parameter on a container handle, and one checks the version of a system module.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.PRILEREN.CSP
{
	public class SCardStore : Aladdin.CAPI.CSP.SCardStore
	{
		public SCardStore(Aladdin.CAPI.CSP.Provider provider) : 
			base(provider, 0, PasswordCacheSingletone.Instance()) {}

		public override void SetDefaultContainer(ContainerHandle handle)
		{
			Aladdin.CAPI.CSP.Handle.SetParam(handle, 0x10004, 1, 0);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool NeedToClean()
		{
			bool result = false;
			string systemDir = Environment.SystemDirectory;
			string pathToModule = systemDir + @"\" + "etoken.dll";
			if (File.Exists(pathToModule) == true)
			{
				FileVersionInfo info = FileVersionInfo.GetVersionInfo(pathToModule);
				string version = info.FileVersion;
				// This is true only when the module exists in the system directory and its file
				// version string equals the literal exactly. A missing file or any other version
				// gives false.
				result = (version == "5.1.66.0") == true ? true : false;
			}
			return result;
		}
	}
}
