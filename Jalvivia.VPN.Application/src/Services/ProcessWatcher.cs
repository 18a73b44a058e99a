/*
 * Subscribes to the end of one process by id and re-raises it as Exit, carrying that id.
 */
using Jalvivia.VPN.Contracts.Services;
using Jalvivia.VPN.Contracts.Services.Events;
using System.Diagnostics;
using System;

namespace Jalvivia.VPN.Application.Services
{
    /// <summary>
    /// Raises Exit once the watched process ends.
    /// </summary>
    public class ProcessWatcher
        : IProcessWatcher
    {
        public event EventHandler<ProcessExitedEventArgs> Exit;

        public bool Watch(int processId)
        {
            Process process;
            try
            {
                process = Process.GetProcessById(processId);
            }
            catch (ArgumentException)
            {
                // No process has that id.
                return false;
            }

            // The handler is attached before raising is enabled. The return value tells whether
            // the process was still running once watching began, and is false when no process has
            // that id.
            process.Exited += (sender, args) => Exit?.Invoke(this, new ProcessExitedEventArgs(processId));
            process.EnableRaisingEvents = true;
            return !process.HasExited;
        }
    }
}
