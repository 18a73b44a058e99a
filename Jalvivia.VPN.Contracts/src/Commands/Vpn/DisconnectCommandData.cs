/*
 * Command data holding the name of the connection to disconnect.
 */
namespace Jalvivia.VPN.Contracts.Commands.Vpn
{
    using Infrastructure;

    public class DisconnectCommandData : CommandData
    {
        public string ConnectionName { get; set; }
    }
}
