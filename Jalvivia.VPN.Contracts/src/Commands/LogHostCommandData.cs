/*
 * Command payload with no fields of its own, so it carries only its type and inherited id.
 */
namespace Jalvivia.VPN.Contracts.Commands
{
    using Infrastructure;

    public class LogHostCommandData : CommandData { }
}
