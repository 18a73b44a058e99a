/*
 * Command data with connection options and an optional main app process id, where null means none
 * was given.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class RunMasterCommandData : CommandData
    {
        public ConnectionOptions ConnectionOptions { get; set; }
        public int? MainAppProcessId { get; set; }
    }
}
