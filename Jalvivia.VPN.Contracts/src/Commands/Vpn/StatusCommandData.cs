/*
 * Command data holding the name of the connection whose status is queried.
 */
namespace Jalvivia.VPN.Contracts.Commands.Vpn
{
    using Infrastructure;

    public class StatusCommandData : CommandData
    {
        public string ConnectionName { get; set; }
    }
}
