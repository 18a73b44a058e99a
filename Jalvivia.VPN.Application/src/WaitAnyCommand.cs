using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Waits for all the processes at once and returns as soon as any of them ends.
    /// </summary>
    public class WaitAnyCommand
        : ICommand<WaitAnyCommandData>
    {
        public WaitAnyCommand(ICommandExecutor executor)
        {
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));
        }

        public void Execute(WaitAnyCommandData data, IExecutionContext context)
        {
            var waits = data.ProcessIds
                .Select(id => Task.Run(() => _executor.Execute(new WaitCommandData { ProcessId = id })))
                .ToArray();
            Task.WaitAny(waits);
        }

        private readonly ICommandExecutor _executor;
    }
}
