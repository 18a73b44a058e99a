/*
 * Numbered outcomes with explicit values, so each member keeps its number if the list is
 * reordered.
 */
namespace Jalvivia.VPN.Contracts.Enums
{
    public enum ExitCodes
    {
        Ok = 0,
        Fatal = 1,
        BadArguments = 2,
        AppError = 3,
        VpnExitError = 4,
        SlaveExitError = 5,
        StatusConnected = 10,
    }
}
