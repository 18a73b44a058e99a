/*
 * OS families detected by DotRasResolver to choose a DotRas folder.
 */
namespace Jalvivia.VPN.Console.Application
{
	public enum WindowsVersion
	{
		OlderThanWinXP,
		WinXP,
		WinVista,
		Win7,
		Win8,
		Win10,
		NewerThanWin10
	}
}
