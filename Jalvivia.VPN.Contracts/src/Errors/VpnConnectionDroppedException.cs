/*
 * Exception for a dropped VPN connection; like the application exception, it adds nothing beyond a
 * message and inner exception.
 */
namespace Jalvivia.VPN.Contracts.Errors
{
    using System;

    public class VpnConnectionDroppedException : Exception
    {
        public VpnConnectionDroppedException(string message) : base(message)
        {
        }

        public VpnConnectionDroppedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
