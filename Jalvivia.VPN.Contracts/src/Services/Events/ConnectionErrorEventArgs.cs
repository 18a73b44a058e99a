/*
 * Event arguments carrying the exception behind a connection failure, set once in the constructor
 * and read-only afterwards.
 */
namespace Jalvivia.VPN.Contracts.Services.Events
{
    using System;

    public class ConnectionErrorEventArgs : EventArgs
    {
        public Exception Exception { get; }

        public ConnectionErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
