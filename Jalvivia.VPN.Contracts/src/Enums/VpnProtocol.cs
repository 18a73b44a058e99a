/*
 * VPN protocols numbered from zero, so PPTP is the default value.
 */
namespace Jalvivia.VPN.Contracts.Enums
{
    public enum VpnProtocol
    {
        PPTP,
        L2TP,
        SSTP,
        IKEv2,
    }
}
