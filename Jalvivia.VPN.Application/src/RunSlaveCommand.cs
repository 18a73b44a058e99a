/*
 * Runs as the watcher side: it blocks until one of the given processes ends, then hangs up the
 * connections matching the given name. Both steps run in order on the calling thread, so the
 * disconnect never comes before the wait ends.
 */
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Commands;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Waits until any watched process ends, then hangs up the connection.
    /// </summary>
    public class RunSlaveCommand
        : ICommand<RunSlaveCommandData>
    {
        public RunSlaveCommand(ICommandExecutor executor)
        {
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));
        }

        public void Execute(RunSlaveCommandData data, IExecutionContext context)
        {
            _executor.Execute(new WaitAnyCommandData { ProcessIds = data.ProcessIds });
            _executor.Execute(new DisconnectCommandData { ConnectionName = data.ConnectionName });
        }

        private readonly ICommandExecutor _executor;
    }
}
