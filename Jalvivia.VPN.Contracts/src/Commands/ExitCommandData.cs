/*
 * Command data carrying a plain integer exit code, not an ExitCodes value.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class ExitCommandData : CommandData
    {
        public int ExitCode { get; set; }
    }
}
