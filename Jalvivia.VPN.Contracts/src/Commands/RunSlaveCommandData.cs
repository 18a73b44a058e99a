/*
 * Command data naming a connection and listing process ids; the array is null until assigned.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class RunSlaveCommandData : CommandData
    {
        public string ConnectionName { get; set; }
        public int[] ProcessIds { get; set; }
    }
}
