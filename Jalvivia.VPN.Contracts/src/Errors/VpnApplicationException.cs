/*
 * Exception for application-level VPN errors; both constructors only forward the message and
 * optional inner exception to Exception.
 */
namespace Jalvivia.VPN.Contracts.Errors
{
    using System;

    public class VpnApplicationException : Exception
    {
        public VpnApplicationException(string message) : base(message)
        {
        }

        public VpnApplicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
