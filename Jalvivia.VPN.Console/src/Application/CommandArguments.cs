/*
 * Holds the command-line options. CommandLineParser fills the attributed properties from the raw
 * arguments, and GetOptions turns the connection-related ones into a ConnectionOptions for the
 * connect command. Help and Verbose are also decided from raw tokens elsewhere: Parse overwrites
 * Help, and NLogLogger.Configure reads -v directly.
 */
using System;
using CommandLineParser.Arguments;
using CommandLineParser.Validation;
using Jalvivia.VPN.Contracts;
using Jalvivia.VPN.Contracts.Enums;

namespace Jalvivia.VPN.Console.Application
{
	/// <summary>
	/// Declares that -c requires -n, -h, -u and -p. Parse wraps any resulting parser failure in
	/// BadArgumentsException.
	/// </summary>
	[ArgumentRequiresOtherArgumentsCertification("c", "n,h,u,p")]
	public class CommandArguments
	{
		[SwitchArgument('c', "connect", false, Optional = true, Description = "Use this option to connect the VPN adapter.")]
		public bool Connect { get; set; }

		[SwitchArgument('d', "disconnect", false, Optional = true, Description = "Use this option to disconnect the VPN adapter.")]
		public bool Disconnect { get; set; }

		[SwitchArgument('s', "status", false, Optional = true, Description = "Use this option to check the VPN adapter status.")]
		public bool Status { get; set; }

		[SwitchArgument('?', "help", false, Optional = true, Description = "Use this option to display help.")]
		public bool Help { get; set; }

		[ValueArgument(typeof(string), 'n', "name", AllowMultiple = false, Description = "Connection name", Optional = true, DefaultValue = "default-connection.example")]
		public string Name { get; set; }

		[ValueArgument(typeof(string), 'h', Aliases = new[] { "host", "address" }, AllowMultiple = false, Description = "Host name", Optional = true)]
		public string HostName { get; set; }

		[ValueArgument(typeof(string), 'u', Aliases = new[] { "user", "username" }, AllowMultiple = false, Description = "Credentials user name", Optional = true)]
		public string UserName { get; set; }

		[ValueArgument(typeof(string), 'p', Aliases = new[] { "pass", "password" }, AllowMultiple = false, Description = "Credentials password", Optional = true)]
		public string Password { get; set; }

		/// <summary>
		/// Values match case-insensitively and default to PPTP. GetOptions parses this text into
		/// VpnProtocol ignoring case, so "ikev2" maps to the member spelled IKEv2, and any allowed
		/// value without a matching VpnProtocol member makes Enum.Parse throw.
		/// </summary>
		[EnumeratedValueArgument(typeof(string), 't', "protocol", AllowedValues = "PPTP;L2TP;SSTP;IKEv2", Optional = true, IgnoreCase = true, DefaultValue = "PPTP")]
		public string Protocol { get; set; }

		/// <summary>
		/// Repeated -w values collect into this array. Connect uses only the first one, while watch
		/// mode uses all distinct ones.
		/// </summary>
		[ValueArgument(typeof(int), 'w', "watch", AllowMultiple = true, Optional = true, Description = "A list of process id to watch. If watched process exits or is exited, current process exits.")]
		public int[] Watch { get; set; }

		[ValueArgument(typeof(string), 'k', "preSharedKey", Optional = true)]
		public string PreSharedKey { get; set; }

		[SwitchArgument('v', "verbose", false, Optional = true, AllowMultiple = false, Description = "Verbose logging")]
		public bool Verbose { get; set; }

		public ConnectionOptions GetOptions()
		{
			// The strings are copied as parsed and are null when not given, except Name, which has
			// a default.
			return new ConnectionOptions
			{
				Name = Name,
				HostName = HostName,
				UserName = UserName,
				Password = Password,
				PreSharedKey = PreSharedKey,
				Protocol = (VpnProtocol)Enum.Parse(typeof(VpnProtocol), Protocol, true)
			};
		}
	}
}
