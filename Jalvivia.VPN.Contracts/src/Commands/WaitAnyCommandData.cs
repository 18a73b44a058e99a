/*
 * Command data holding several process ids for a wait on any of them.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class WaitAnyCommandData : CommandData
    {
        public int[] ProcessIds { get; set; }
    }
}
