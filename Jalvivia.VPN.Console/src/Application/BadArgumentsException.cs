/*
 * Signals invalid command-line input, which Program maps to the bad-arguments exit code.
 */
using System;

namespace Jalvivia.VPN.Console.Application
{
	public class BadArgumentsException : Exception
	{
		public BadArgumentsException(string message) : base(message) { }
		public BadArgumentsException(string message, Exception innerException) : base(message, innerException) { }
	}
}
