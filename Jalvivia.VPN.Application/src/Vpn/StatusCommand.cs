/*
 * Reports whether the named connection is up by setting the process exit code, rather than by
 * returning a value or using the execution context.
 */
using Jalvivia.VPN.Application.Commands.Abstract;
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands.Vpn;
using Jalvivia.VPN.Contracts.Enums;
using Jalvivia.VPN.Contracts.Services;
using System;

namespace Jalvivia.VPN.Application.Commands.Vpn
{
    public class StatusCommand
        : VpnCommandBase, ICommand<StatusCommandData>
    {
        // Ctor
        public StatusCommand(IVpnAdapter vpnAdapter, ILog log) : base(vpnAdapter, log)
        {
        }

        public void Execute(StatusCommandData data, IExecutionContext context)
        {
            _log.Info("Status...");
            // Connected maps to ExitCodes.StatusConnected, and every other status yields
            // ExitCodes.Ok.
            Environment.ExitCode = _vpnAdapter.Status(data.ConnectionName) == ConnectionStatus.Connected ? (int)ExitCodes.StatusConnected : (int)ExitCodes.Ok;
        }
    }
}
