/*
 * Connects a VPN through the adapter and blocks until the adapter reports a disconnection or a
 * failure, logging adapter events and passing them to the notifier in the meantime. Execute
 * subscribes to four adapter events, creates the signal, calls Connect and then waits. The
 * Disconnected and Failure handlers set the signal, and Failure also records an exception that
 * Execute rethrows after unsubscribing.
 */
using Jalvivia.VPN.Application.Commands.Abstract;
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Errors;
using Jalvivia.VPN.Contracts.Services;
using Jalvivia.VPN.Contracts.Services.Events;
using System.Threading;
using System;

namespace Jalvivia.VPN.Application.Commands.Vpn
{
    public class ConnectCommand
        : VpnCommandBase, ICommand<ConnectCommandData>
    {
        // Ctor
        public ConnectCommand(INotifier notifier, IVpnAdapter vpnAdapter, ILog log) : base(vpnAdapter, log)
        {
            _notifier = notifier ?? throw new ArgumentNullException(nameof(notifier));
        }

        public void Execute(ConnectCommandData data, IExecutionContext context)
        {
            _log.Info($"Connecting {data.Options.Name} ...");
            SubscribeEvents();
            
            // The signal is created for each call and cleared in finally, so a handler that runs
            // after Execute has returned finds null and skips Set.
            _signal = new AutoResetEvent(false); // Setup da event to wait for
            try
            {
                _vpnAdapter.Connect(data.Options);
                // This returns only when a Disconnected or Failure handler sets the signal.
                // Connected does not set it, so a successful connection keeps this call blocked
                // until the connection ends.
                _signal.WaitOne(); // Wait for the event (Connect is an async call)
            }
            finally
            {
                UnsubscribeEvents();
                _signal.Dispose();
                _signal = null;
            }

            // Only the Failure handler sets this field.
            if (_exception != null)
            {
                throw _exception;
            }
        }

        private void SubscribeEvents()
        {
            _vpnAdapter.Connected += VpnAdapterOnConnected;
            _vpnAdapter.ConnectionState += VpnAdapterOnConnectionState;
            _vpnAdapter.Disconnected += VpnAdapterOnDisconnected;
            _vpnAdapter.Failure += VpnAdapterOnFailure;
        }

        private void UnsubscribeEvents()
        {
            _vpnAdapter.Connected -= VpnAdapterOnConnected;
            _vpnAdapter.ConnectionState -= VpnAdapterOnConnectionState;
            _vpnAdapter.Disconnected -= VpnAdapterOnDisconnected;
            _vpnAdapter.Failure -= VpnAdapterOnFailure;
        }

        private void VpnAdapterOnFailure(object sender, ConnectionErrorEventArgs args)
        {
            _exception = new VpnConnectionDroppedException("VPN failure.", args.Exception);
            _signal?.Set();
        }

        private void VpnAdapterOnDisconnected(object o, EventArgs args)
        {
            _log.Info("VPN disconnected.");
            _signal?.Set();
        }

        private void VpnAdapterOnConnectionState(object o, ConnectionStateEventArgs args)
        {
            _log.Info("VPN connection state event: " + args.EventName);
            // For example, an event named X is sent to the notifier as Event:State:X.
            _notifier.Notify($"Event:State:{args.EventName}");
        }

        private void VpnAdapterOnConnected(object o, EventArgs eventArgs)
        {
            _log.Info("VPN connected.");
            _notifier.Notify("Event:CONNECTED");
        }

        private readonly INotifier _notifier;
        private AutoResetEvent _signal;
        private Exception _exception;
    }
}
