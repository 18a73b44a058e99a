using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Services;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Starts a second copy of this executable as the watcher of the given processes and stores its
    /// process id in the context under the command id. It does not wait for the watcher.
    /// </summary>
    public class StartSlaveCommand
        : ICommand<StartSlaveCommandData>
    {
        public StartSlaveCommand(ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Execute(StartSlaveCommandData data, IExecutionContext context)
        {
            var arguments = $"-n \"{data.ConnectionName}\"" + string.Concat(data.ProcessIdDependencies.Select(id => $" -w {id}"));
            var slave = Process.Start(new ProcessStartInfo(Assembly.GetEntryAssembly().Location, arguments)
            {
                UseShellExecute = false
            });

            _log.Info($"Started slave {slave.Id}: {arguments}");
            context.Set(data.CommandId, slave.Id);
        }

        private readonly ILog _log;
    }
}
