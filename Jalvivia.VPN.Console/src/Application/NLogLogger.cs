/*
 * Adapts NLog to ILog through a logger named "*". Info is forwarded as-is, and both Error
 * overloads log at Fatal level. Static Configure edits the global NLog configuration from raw
 * argument tokens before the app starts. Verbose mode opens every level on rules with console
 * targets, and slave mode renames every file target so that a watcher process writes to separate
 * files.
 */
using System;
using System.IO;
using System.Linq;
using Jalvivia.VPN.Contracts.Services;
using NLog;
using NLog.Targets;

namespace Jalvivia.VPN.Console.Application
{
	public class NLogLogger : ILog
	{
		private readonly ILogger _logger = LogManager.GetLogger("*");
		
		public void Info(string message)
		{
			_logger.Info(message);
		}

		public void Error(Exception exception)
		{
			_logger.Fatal(exception);
		}

		public void Error(string message, Exception exception)
		{
			_logger.Fatal(exception, message);
		}

		public static void Configure(string[] args)
		{
			if (IsVerbose(args))
			{
				TraceToConsole();
			}

			if (IsSlave(args))
			{
				ConfigureSlaveLogFile();
			}
		}

		private static bool IsVerbose(string[] args)
		{
			return args.Contains("-v") || args.Contains("--verbose");
		}

		private static bool IsSlave(string[] args)
		{
			// For example, "-w 12" is slave mode, while "-c -w 12 ..." is master mode and keeps
			// the normal file names.
			return IsWatch(args) && !IsConnect(args);
		}

		private static bool IsConnect(string[] args)
		{
			return args.Contains("-c") || args.Contains("--connect");
		}

		private static bool IsWatch(string[] args)
		{
			return args.Contains("-w") || args.Contains("--watch");
		}

		private static void TraceToConsole()
		{
			var rules = LogManager.Configuration.LoggingRules
				.Where(r => r.Targets.OfType<ConsoleTarget>().Any() ||
				            r.Targets.OfType<ColoredConsoleTarget>().Any());

			foreach (var rule in rules)
			{
				rule.EnableLoggingForLevels(LogLevel.Trace, LogLevel.Fatal);
			}
		}

		private static void ConfigureSlaveLogFile()
		{
			var targets = LogManager.Configuration.AllTargets.OfType<FileTarget>();

			foreach (var target in targets)
			{
				// A non-simple or missing layout falls back to "log.txt". For example,
				// "logs/app.log" becomes "logs/app.slave.log".
				target.FileName = AddPathWord((target.FileName as NLog.Layouts.SimpleLayout)?.Text ?? "log.txt", ".slave");
				target.ArchiveFileName = AddPathWord((target.ArchiveFileName as NLog.Layouts.SimpleLayout)?.Text ?? "log.txt", ".slave");
			}
		}

		private static string AddPathWord(string path, string word)
		{
			var extension = Path.GetExtension(path) ?? string.Empty;

			// The word goes before the extension, or at the end if there is none, so "log" becomes
			// "log.slave".
			return path.Substring(0, path.Length - extension.Length) + word + extension;
		}
	}
}
