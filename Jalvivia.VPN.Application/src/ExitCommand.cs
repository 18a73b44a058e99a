using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Services;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Ends the whole process with the given exit code, whichever thread runs it.
    /// </summary>
    public class ExitCommand
        : ICommand<ExitCommandData>
    {
        public ExitCommand(ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Execute(ExitCommandData data, IExecutionContext context)
        {
            _log.Info($"Exiting with code {data.ExitCode}.");
            Environment.Exit(data.ExitCode);
        }

        private readonly ILog _log;
    }
}
