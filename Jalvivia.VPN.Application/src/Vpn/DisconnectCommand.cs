/*
 * Asks the adapter to disconnect the connection named in the data, after logging the name. It does
 * not wait for the adapter's Disconnected event, and it ignores the execution context.
 */
using Jalvivia.VPN.Application.Commands.Abstract;
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Services;

namespace Jalvivia.VPN.Application.Commands.Vpn
{
    public class DisconnectCommand
        : VpnCommandBase, ICommand<DisconnectCommandData>
    {
        // Ctor
        public DisconnectCommand(IVpnAdapter vpnAdapter, ILog log) : base(vpnAdapter, log)
        {
        }

        public void Execute(DisconnectCommandData data, IExecutionContext context)
        {
            _log.Info($"Disconnecting {data.ConnectionName} ...");
            _vpnAdapter.Disconnect(data.ConnectionName);
        }
    }
}
