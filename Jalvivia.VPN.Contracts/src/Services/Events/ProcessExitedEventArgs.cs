/*
 * Event arguments holding the id of a process that exited, read-only once constructed.
 */
namespace Jalvivia.VPN.Contracts.Services.Events
{
    using System;

    public class ProcessExitedEventArgs : EventArgs
    {
        public int ProcessId { get; }

        public ProcessExitedEventArgs(int processId)
        {
            ProcessId = processId;
        }
    }
}
