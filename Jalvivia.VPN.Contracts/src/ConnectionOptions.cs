/*
 * Settings for one VPN connection, with a derived flag telling whether a pre-shared key was given.
 */
namespace Jalvivia.VPN.Contracts
{
    using Enums;

    public class ConnectionOptions
    {
        public string Name { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PreSharedKey { get; set; }
        /// <summary>
        /// An unset protocol is PPTP, the zero member of VpnProtocol.
        /// </summary>
        public VpnProtocol Protocol { get; set; }
        /// <summary>
        /// True for any non-empty key: null or "" gives false, while "x" gives true.
        /// </summary>
        public bool UsePresharedKey { get { return !string.IsNullOrEmpty(PreSharedKey); } }
    }
}
