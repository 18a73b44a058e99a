/*
 * Watches processes by id and raises Exit, carrying that id, when a watched process ends.
 */
namespace Jalvivia.VPN.Contracts.Services
{
    using System;
    using Events;

    public interface IProcessWatcher
    {
        event EventHandler<ProcessExitedEventArgs> Exit;

        bool Watch(int processId);
    }
}
