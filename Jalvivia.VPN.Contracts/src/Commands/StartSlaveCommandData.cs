/*
 * Command data naming a connection and the process ids it depends on.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class StartSlaveCommandData : CommandData
    {
        public string ConnectionName { get; set; }
        public int[] ProcessIdDependencies { get; set; }
    }
}
