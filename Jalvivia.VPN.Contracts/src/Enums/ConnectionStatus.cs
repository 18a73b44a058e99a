/*
 * Two connection states; an unset value is Disconnected, the zero member.
 */
namespace Jalvivia.VPN.Contracts.Enums
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }
}
