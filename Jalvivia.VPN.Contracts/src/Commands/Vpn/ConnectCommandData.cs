/*
 * Command data wrapping the ConnectionOptions used for a VPN connect.
 */
namespace Jalvivia.VPN.Contracts.Commands.Vpn
{
    using Infrastructure;
    using VPN;

    public class ConnectCommandData : CommandData
    {
        public ConnectionOptions Options { get; set; }
    }
}
