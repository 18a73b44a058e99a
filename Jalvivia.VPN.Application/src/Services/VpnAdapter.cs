/*
 * Connects by rewriting a phonebook entry from the options, then dialing asynchronously. The
 * dialer's callbacks become this adapter's events: state changes pass straight through, a finished
 * dial raises Failure or Connected, and a later drop raises Disconnected. Disconnect and Status
 * act on every active connection whose entry name matches a wildcard pattern, whether or not it
 * was dialed here. Dispose releases the watcher and dialer left by the last Connect.
 */
using DotRas;
using Jalvivia.VPN.Contracts;
using Jalvivia.VPN.Contracts.Enums;
using Jalvivia.VPN.Contracts.Services;
using Jalvivia.VPN.Contracts.Services.Events;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System;

namespace Jalvivia.VPN.Application.Services
{
    /// <summary>
    /// Dials and hangs up VPN connections through DotRas, keeping the entries in a phonebook file
    /// beside the executable.
    /// </summary>
    public class VpnAdapter
        : IVpnAdapter
    {
        // Ctor
        public VpnAdapter(ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public event EventHandler<ConnectionStateEventArgs> ConnectionState;
        public event EventHandler<EventArgs> Connected;
        public event EventHandler<EventArgs> Disconnected;
        public event EventHandler<ConnectionErrorEventArgs> Failure;

        public void Connect(ConnectionOptions options)
        {
            // The path depends only on the application base directory, so every run from the same
            // location reuses one phonebook file.
            var phoneBookPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rasphone.pbk");
            // The phonebook is released before the dialer is given the same path.
            using (var phoneBook = new RasPhoneBook())
            {
                phoneBook.Open(phoneBookPath);
                // An older entry of the same name is replaced, so changed options take effect.
                if (phoneBook.Entries.Contains(options.Name))
                {
                    phoneBook.Entries.Remove(options.Name);
                }

                // The device is looked up by the protocol name in parentheses; e.g. SSTP searches
                // for a VPN device named (SSTP).
                var device = RasDevice.GetDeviceByName($"({options.Protocol})", RasDeviceType.Vpn);
                var entry = RasEntry.CreateVpnEntry(options.Name, options.HostName, MapStrategy(options.Protocol), device);
                entry.Options.UsePreSharedKey = options.UsePresharedKey;
                phoneBook.Entries.Add(entry);
                // The key is stored only after the entry has been added to the phonebook.
                if (options.UsePresharedKey)
                {
                    entry.UpdateCredentials(RasPreSharedKey.Client, options.PreSharedKey);
                }
            }

            _log.Info($"Dialing {options.Name} at {options.HostName} ({options.Protocol}).");
            // Only the latest dialer is kept. Its events are wired before DialAsync so that no
            // early state change is missed, and Connect returns without waiting for the dial.
            _dialer = new RasDialer
            {
                EntryName = options.Name,
                PhoneBookPath = phoneBookPath,
                Credentials = new NetworkCredential(options.UserName, options.Password)
            };
            _dialer.StateChanged += (sender, args) => ConnectionState?.Invoke(this, new ConnectionStateEventArgs(args.State.ToString()));
            _dialer.DialCompleted += DialerOnDialCompleted;
            _dialer.DialAsync();
        }

        public void Disconnect(string connectionNamePattern)
        {
            foreach (var connection in FindConnections(connectionNamePattern))
            {
                _log.Info($"Hanging up {connection.EntryName}.");
                connection.HangUp();
            }
        }

        public ConnectionStatus Status(string connectionNamePattern)
        {
            // Connected means at least one active connection matches the pattern; an empty match
            // gives Disconnected.
            return FindConnections(connectionNamePattern).Any() ? ConnectionStatus.Connected : ConnectionStatus.Disconnected;
        }

        public void Dispose()
        {
            _watcher?.Dispose();
            _dialer?.Dispose();
        }

        private void DialerOnDialCompleted(object sender, DialCompletedEventArgs args)
        {
            // A dial that did not connect creates no watcher, so Disconnected is never raised for
            // that attempt.
            if (!args.Connected)
            {
                Failure?.Invoke(this, new ConnectionErrorEventArgs(args.Error));
                return;
            }

            // The watcher reports the end of the established connection, whoever hangs it up.
            _watcher = new RasConnectionWatcher { Handle = args.Handle };
            _watcher.Disconnected += (o, e) => Disconnected?.Invoke(this, EventArgs.Empty);
            _watcher.EnableRaisingEvents = true;
            Connected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Any protocol other than L2TP, SSTP or IKEv2 falls back to PPTP.
        /// </summary>
        private static RasVpnStrategy MapStrategy(VpnProtocol protocol)
        {
            switch (protocol)
            {
                case VpnProtocol.L2TP: return RasVpnStrategy.L2tpOnly;
                case VpnProtocol.SSTP: return RasVpnStrategy.SstpOnly;
                case VpnProtocol.IKEv2: return RasVpnStrategy.IkeV2Only;
                default: return RasVpnStrategy.PptpOnly;
            }
        }

        /// <summary>
        /// '*' in the pattern stands for any run of characters; case is ignored.
        /// </summary>
        private static RasConnection[] FindConnections(string connectionNamePattern)
        {
            // Escaping first makes every regex character literal. The escaped star then becomes
            // '.*', and the anchors force a whole-name match; e.g. 'Work*' matches 'work-vpn' but
            // not 'my work'.
            var pattern = new Regex("^" + Regex.Escape(connectionNamePattern).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
            return RasConnection.GetActiveConnections().Where(c => pattern.IsMatch(c.EntryName)).ToArray();
        }

        private readonly ILog _log;
        private RasDialer _dialer;
        private RasConnectionWatcher _watcher;
    }
}
