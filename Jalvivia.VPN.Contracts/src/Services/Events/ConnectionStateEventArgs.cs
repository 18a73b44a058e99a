/*
 * Event arguments carrying the name of a connection state event, fixed at construction and
 * read-only afterwards.
 */
namespace Jalvivia.VPN.Contracts.Services.Events
{
    using System;

    public class ConnectionStateEventArgs : EventArgs
    {
        public string EventName { get; }

        public ConnectionStateEventArgs(string eventName)
        {
            EventName = eventName;
        }
    }
}
