using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Services;
using Jalvivia.VPN.Contracts.Services.Events;
using System.Threading;
using System;

namespace Jalvivia.VPN.Application.Commands
{
    /// <summary>
    /// Blocks the caller until a watched process exits, or returns at once when no such process is
    /// running.
    /// </summary>
    public class WaitCommand
        : ICommand<WaitCommandData>
    {
        public WaitCommand(IProcessWatcher processWatcher, ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            _processWatcher = processWatcher ?? throw new ArgumentNullException(nameof(processWatcher));
        }

        public void Execute(WaitCommandData data, IExecutionContext context)
        {
            // Setup da event to wait for
            _signal = new AutoResetEvent(false);

            // Subscribe for termination event of a process and wait for it
            _processWatcher.Exit += ProcessWatcherOnExit;

            _log.Info($"Watching process {data.ProcessId}.");

            try
            {
                // The handler is attached before Watch so an exit raised during or right after Watch
                // still releases the wait.
                if (!_processWatcher.Watch(data.ProcessId))
                {
                    _log.Info($"No running process with id {data.ProcessId} was found.");
                    return;
                }

                // Waits with no timeout, so this returns only after the Exit event fires.
                _signal.WaitOne();
            }
            finally
            {
                _processWatcher.Exit -= ProcessWatcherOnExit;
                _signal.Dispose();
                _signal = null;
            }
        }

        private void ProcessWatcherOnExit(object sender, ProcessExitedEventArgs args)
        {
            _log.Info($"Detected exit of watched process {args.ProcessId}.");
            // AutoResetEvent keeps the signal until WaitOne consumes it, so an exit raised before
            // the wait starts is not lost; one that arrives after Execute returned finds it cleared.
            _signal?.Set(); // Set event to exit wait
        }

        private readonly ILog _log;
        private readonly IProcessWatcher _processWatcher;
        private AutoResetEvent _signal;
    }
}
