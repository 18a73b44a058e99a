/*
 * Coordinates a session. It starts a separate watcher through the executor and hands it the
 * processes whose end should trigger a hang-up. It then arms background threads that run the exit
 * command when the watcher or the main application ends, and finally dials and blocks. Order
 * matters: the watcher and the exit threads must exist before the blocking connect, since nothing
 * after that call runs until the connection ends.
 */
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Enums;
using Jalvivia.VPN.Contracts.Services;
using System.Diagnostics;
using System.Threading;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Starts the watcher, ends this process when the watcher or the main application ends, and
    /// holds the connection until it goes down.
    /// </summary>
    public class RunMasterCommand
        : ICommand<RunMasterCommandData>
    {
        public RunMasterCommand(ICommandExecutor executor, ILog log)
        {
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Execute(RunMasterCommandData data, IExecutionContext context)
        {
            var ownProcessId = Process.GetCurrentProcess().Id;
            // The watcher depends on this process and, when given, on the main application; e.g.
            // MainAppProcessId 4200 with own id 512 gives [4200, 512], and without a main
            // application just [512].
            var startSlave = new StartSlaveCommandData
            {
                ConnectionName = data.ConnectionOptions.Name,
                ProcessIdDependencies = data.MainAppProcessId.HasValue
                    ? new[] { data.MainAppProcessId.Value, ownProcessId }
                    : new[] { ownProcessId }
            };
            // The start command's result is read from the executor's output under its CommandId
            // and taken as the watcher's process id.
            var slaveProcessId = _executor.Execute(startSlave).Get<int>(startSlave.CommandId);

            ExitWhenEnded(slaveProcessId, ExitCodes.SlaveExitError);
            if (data.MainAppProcessId.HasValue)
            {
                ExitWhenEnded(data.MainAppProcessId.Value, ExitCodes.Ok);
            }

            // Blocks until the connection ends or fails.
            _executor.Execute(new ConnectCommandData { Options = data.ConnectionOptions });
        }

        /// <summary>
        /// Each call starts its own background thread, so a thread that is still waiting never
        /// keeps the process alive by itself.
        /// </summary>
        private void ExitWhenEnded(int processId, ExitCodes exitCode)
        {
            new Thread(() =>
            {
                _executor.Execute(new WaitCommandData { ProcessId = processId });
                _log.Info($"Process {processId} ended.");
                _executor.Execute(new ExitCommandData { ExitCode = (int)exitCode });
            }) { IsBackground = true }.Start();
        }

        private readonly ICommandExecutor _executor;
        private readonly ILog _log;
    }
}
