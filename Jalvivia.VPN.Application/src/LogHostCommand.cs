/*
 * Writes one info line describing the current machine and process through the injected log. The
 * command data and the execution context are never read, so running it has no effect beyond that
 * log line.
 */
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Services;
using System.Diagnostics;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Logs the details of the host the tool runs on.
    /// </summary>
    public class LogHostCommand
        : ICommand<LogHostCommandData>
    {
        public LogHostCommand(ILog log)
        {
            // A null log fails at construction rather than at the first Execute.
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Execute(LogHostCommandData data, IExecutionContext context)
        {
            _log.Info($"Machine: {Environment.MachineName}, OS: {Environment.OSVersion}, CLR: {Environment.Version}, " +
                      $"process id: {Process.GetCurrentProcess().Id}, command line: {Environment.CommandLine}");
        }

        private readonly ILog _log;
    }
}
