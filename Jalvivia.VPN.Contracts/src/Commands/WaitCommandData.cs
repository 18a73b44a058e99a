/*
 * Command data holding a single process id to wait on.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class WaitCommandData : CommandData
    {
        public int ProcessId { get; set; }
    }
}
