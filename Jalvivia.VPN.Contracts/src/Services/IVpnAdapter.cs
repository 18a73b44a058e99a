/*
 * Disposable VPN adapter that connects with full options and disconnects or queries by name
 * pattern, reporting progress through its state, connect, disconnect and failure events.
 */
namespace Jalvivia.VPN.Contracts.Services
{
    using System;
    using Enums;
    using Events;
    using VPN;

    public interface IVpnAdapter : IDisposable
    {
        event EventHandler<ConnectionStateEventArgs> ConnectionState;
        event EventHandler<EventArgs> Connected;
        event EventHandler<EventArgs> Disconnected;
        event EventHandler<ConnectionErrorEventArgs> Failure;

        void Connect(ConnectionOptions options);
        void Disconnect(string connectionNamePattern);
        /// <summary>
        /// The result can only be Connected or Disconnected, the two ConnectionStatus values.
        /// </summary>
        ConnectionStatus Status(string connectionNamePattern);
    }
}
