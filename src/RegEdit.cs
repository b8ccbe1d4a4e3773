using System;
using Microsoft.Win32;

namespace Renlera.Common
{
	/// <summary>
	/// The program's saved settings, under HKEY_CURRENT_USER\Software\Renlera\section.
	/// </summary>
	public class RegEdit
	{
		/// <summary>
		/// A value that is not there gives null; a section that is not there throws.
		/// </summary>
		public static object GetRegistry(string section, string key)
		{
			using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Renlera\" + section))
				return regKey.GetValue(key);
		}
	}
}
