/*
 * Holds the VPN adapter and log that the VPN commands share. The constructor rejects null for
 * either one, so derived commands can use both without checking.
 */
using Jalvivia.VPN.Contracts.Services;
using System;

namespace Jalvivia.VPN.Application.Commands.Abstract
{
    public abstract class VpnCommandBase
    {
        // Ctor
        protected VpnCommandBase(IVpnAdapter vpnAdapter, ILog log)
        {
            _vpnAdapter = vpnAdapter ?? throw new ArgumentNullException(nameof(vpnAdapter));
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        // Injected
        protected readonly IVpnAdapter _vpnAdapter;
        protected readonly ILog _log;
    }
}
