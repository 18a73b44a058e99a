/*
 * Hooks AssemblyResolve so that any requested assembly whose name starts with "DotRas" is loaded
 * from a subfolder of the entry assembly's directory, chosen by the OS version. Other names return
 * null and are left to normal resolution. Register must run before any DotRas type is touched,
 * which is why Program calls it from its static constructor.
 */
using System;
using System.IO;
using System.Reflection;

namespace Jalvivia.VPN.Console.Application
{
	public class DotRasResolver
	{
		public static void Register()
		{
			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
			{
				if (args.Name.StartsWith("DotRas"))
				{
					return ResolveDotRasVersion();
				}

				return null;
			};
		}

		private static Assembly ResolveDotRasVersion()
		{
			var baseDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			var directory = MapVersionDirectory(DetectVersion());

			return Assembly.LoadFile(Path.Combine(baseDirectory, directory, "DotRas.dll"));
		}

		private static WindowsVersion DetectVersion()
		{
			var version = Environment.OSVersion;

			// For example, 6.1 gives Win7, 6.3 gives Win8 and 10.0 gives Win10.
			switch (version.Version.Major)
			{
				case 1:
				case 2:
				case 3:
				case 4:
					return WindowsVersion.OlderThanWinXP;
				case 5:
					return WindowsVersion.WinXP;
				case 6:
					switch (version.Version.Minor)
					{
						case 0: return WindowsVersion.WinVista;
						case 1: return WindowsVersion.Win7;
						case 2: return WindowsVersion.Win8;
						default: return WindowsVersion.Win8;
					}
				case 10:
					return WindowsVersion.Win10;
				default:
					return WindowsVersion.NewerThanWin10;
			}
		}

		private static string MapVersionDirectory(WindowsVersion version)
		{
			// XP and older share "WinXp", Vista uses "Win2K8", and Windows 8, 10, newer versions
			// and unknown values all load from "Win8".
			switch (version)
			{
				case WindowsVersion.OlderThanWinXP:
					return "WinXp";
				case WindowsVersion.WinXP:
					return "WinXp";
				case WindowsVersion.WinVista:
					return "Win2K8";
				case WindowsVersion.Win7:
					return "Win7";
				case WindowsVersion.Win8:
					return "Win8";
				case WindowsVersion.Win10:
					return "Win8";
				case WindowsVersion.NewerThanWin10:
					return "Win8";
				default:
					return "Win8";
			}
		}
	}
}
