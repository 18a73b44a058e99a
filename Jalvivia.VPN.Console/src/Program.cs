/*
 * The static constructor installs the DotRas resolver and a handler that logs unhandled exceptions
 * and exits with the Fatal code. Main configures logging from the raw arguments before App is
 * created, then maps each exception type to an exit code, with specific catches ahead of the
 * general one.
 */
using System;
using Jalvivia.VPN.Console.Application;
using Jalvivia.VPN.Contracts;
using Jalvivia.VPN.Contracts.Enums;
using Jalvivia.VPN.Contracts.Errors;

namespace Jalvivia.VPN.Console
{
	public class Program
	{
		static Program()
		{
			DotRasResolver.Register();
			AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
			{
				new NLogLogger().Error("Critical error.", args.ExceptionObject as Exception);
				Environment.Exit((int)ExitCodes.Fatal);
			};
		}

		private static void Main(string[] args)
		{
			try
			{
				NLogLogger.Configure(args);

				var application = new App();
				application.Run(args);
			}
			catch (BadArgumentsException)
			{
				// Bad arguments only set the exit code and are not logged here.
				Environment.ExitCode = (int)ExitCodes.BadArguments;
			}
			catch (VpnApplicationException ex)
			{
				Environment.ExitCode = (int)ExitCodes.AppError;
				new NLogLogger().Error($"Application error ({Environment.ExitCode}).", ex);
			}
			catch (VpnConnectionDroppedException ex)
			{
				Environment.ExitCode = (int)ExitCodes.VpnExitError;
				new NLogLogger().Error($"Connection dropped error ({Environment.ExitCode}).", ex);
			}
			catch (Exception ex)
			{
				Environment.ExitCode = (int)ExitCodes.Fatal;
				new NLogLogger().Error($"Fatal error ({Environment.ExitCode}).", ex);
			}
		}
	}
}
