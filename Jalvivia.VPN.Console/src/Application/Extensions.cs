/*
 * Parse fills a CommandArguments through CommandLineParser and wraps any failure in
 * BadArgumentsException. ShowUsage prints help from a fresh parser over a new instance and ignores
 * the one it is called on.
 */
using System;
using System.Linq;
using CommandLineParser.Exceptions;
using CommandLineParser.Extensions;

namespace Jalvivia.VPN.Console.Application
{
	public static class Extensions
	{
		public static CommandArguments Parse(this string[] args)
		{
			try
			{
				var arguments = new CommandArguments();
				var parser = CreateParser(arguments);

				parser.ParseCommandLine(args);

				// This overrides the parsed switch and matches only the exact tokens "-?" or
				// "--help".
				arguments.Help = args.Contains("-?") || args.Contains("--help");

				return arguments;
			}
			catch (Exception ex)
			{
				throw new BadArgumentsException("Arguments parsing error.", ex);
			}
		}

		public static void ShowUsage(this CommandArguments args)
		{
			var parser = CreateParser();

			parser.ShowUsage();
		}

		private static CommandLineParser.CommandLineParser CreateParser(CommandArguments args = null)
		{
			var parser = new CommandLineParser.CommandLineParser();

			parser.ExtractArgumentAttributes(args ?? new CommandArguments());
			parser.ShowUsageHeader = "Jalvivia VPN adapter tool. Usage:";

			return parser;
		}
	}
}
