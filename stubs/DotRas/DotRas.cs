// Stand-in for the DotRas library and the Windows remote access service beneath it, which this
// machine does not have. It holds only the DotRas types and members that VpnAdapter calls. The
// phonebook is a plain text file, one entry a line; an active connection is a file in one folder
// under the temp directory, shared by every process; dialling resolves the entry's host name and
// reaches no VPN server.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace DotRas
{
    public enum RasVpnStrategy { PptpOnly, L2tpOnly, SstpOnly, IkeV2Only }

    public enum RasDeviceType { Vpn }

    public enum RasPreSharedKey { Client }

    public enum RasConnectionState { OpenPort, PortOpened, ConnectDevice, DeviceConnected, AllDevicesConnected, Authenticate, Authenticated, Connected }

    public class RasDevice
    {
        public string Name { get; private set; }

        /// <summary>
        /// This remote access service offers a device of every name.
        /// </summary>
        public static RasDevice GetDeviceByName(string name, RasDeviceType deviceType)
        {
            return new RasDevice { Name = name };
        }
    }

    public class RasEntryOptions
    {
        public bool UsePreSharedKey { get; set; }
    }

    public class RasEntry
    {
        public string Name { get; private set; }
        public string PhoneNumber { get; private set; }
        public RasEntryOptions Options { get; } = new RasEntryOptions();
        private string _vpnStrategy;
        private string _deviceName;
        private string _preSharedKey = "";
        internal RasEntryCollection Owner;

        public static RasEntry CreateVpnEntry(string name, string phoneNumber, RasVpnStrategy strategy, RasDevice device)
        {
            return new RasEntry { Name = name, PhoneNumber = phoneNumber, _vpnStrategy = strategy.ToString(), _deviceName = device.Name };
        }

        /// <summary>
        /// Stores the key in the phonebook that holds the entry.
        /// </summary>
        public bool UpdateCredentials(RasPreSharedKey key, string value)
        {
            _preSharedKey = value;
            Owner.Save();
            return true;
        }

        internal string ToLine()
        {
            return string.Join("\t", Name, PhoneNumber, _vpnStrategy, _deviceName, Options.UsePreSharedKey, _preSharedKey);
        }

        internal static RasEntry FromLine(string line)
        {
            var fields = line.Split('\t');
            var entry = new RasEntry { Name = fields[0], PhoneNumber = fields[1], _vpnStrategy = fields[2], _deviceName = fields[3], _preSharedKey = fields[5] };
            entry.Options.UsePreSharedKey = bool.Parse(fields[4]);
            return entry;
        }
    }

    public class RasEntryCollection
    {
        private readonly string _path;
        private readonly List<RasEntry> _entries;

        internal RasEntryCollection(string path)
        {
            _path = path;
            _entries = File.Exists(path) ? File.ReadAllLines(path).Select(RasEntry.FromLine).ToList() : new List<RasEntry>();
            _entries.ForEach(e => e.Owner = this);
        }

        internal RasEntry this[string entryName] => _entries.FirstOrDefault(e => e.Name == entryName);

        public bool Contains(string entryName)
        {
            return this[entryName] != null;
        }

        public bool Remove(string entryName)
        {
            var removed = _entries.RemoveAll(e => e.Name == entryName) > 0;
            Save();
            return removed;
        }

        public void Add(RasEntry entry)
        {
            entry.Owner = this;
            _entries.Add(entry);
            Save();
        }

        internal void Save()
        {
            File.WriteAllLines(_path, _entries.Select(e => e.ToLine()));
        }
    }

    public class RasPhoneBook : IDisposable
    {
        public RasEntryCollection Entries { get; private set; }

        public void Open(string phoneBookPath)
        {
            Entries = new RasEntryCollection(phoneBookPath);
        }

        public void Dispose()
        {
        }
    }

    public sealed class RasHandle
    {
        internal readonly string Id;

        internal RasHandle(string id)
        {
            Id = id;
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public RasConnectionState State { get; }

        internal StateChangedEventArgs(RasConnectionState state)
        {
            State = state;
        }
    }

    public class DialCompletedEventArgs : AsyncCompletedEventArgs
    {
        public RasHandle Handle { get; }
        public bool Connected { get; }

        internal DialCompletedEventArgs(RasHandle handle, Exception error, bool connected) : base(error, false, null)
        {
            Handle = handle;
            Connected = connected;
        }
    }

    public class RasConnectionEventArgs : EventArgs
    {
    }

    public class RasDialer : IDisposable
    {
        public string EntryName { get; set; }
        public string PhoneBookPath { get; set; }
        public NetworkCredential Credentials { get; set; }
        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<DialCompletedEventArgs> DialCompleted;

        /// <summary>
        /// Reads the entry at once, then dials it on another thread.
        /// </summary>
        public RasHandle DialAsync()
        {
            var entry = new RasEntryCollection(PhoneBookPath)[EntryName]
                ?? throw new InvalidOperationException($"The phonebook has no entry {EntryName}.");
            var handle = new RasHandle(Guid.NewGuid().ToString("N"));
            Task.Run(() => Dial(entry, handle));
            return handle;
        }

        /// <summary>
        /// Credentials are never read and the host is only resolved, so any user and password
        /// connect; the real DotRas dialer hands them to the remote access service, which
        /// authenticates with the server.
        /// </summary>
        private void Dial(RasEntry entry, RasHandle handle)
        {
            try
            {
                Raise(RasConnectionState.OpenPort, RasConnectionState.PortOpened, RasConnectionState.ConnectDevice);
                // A host name that does not resolve fails the dial with the resolver's error.
                Dns.GetHostAddresses(entry.PhoneNumber);
                Raise(RasConnectionState.DeviceConnected, RasConnectionState.AllDevicesConnected, RasConnectionState.Authenticate);
                RasConnection.Record(handle, entry.Name);
                Raise(RasConnectionState.Authenticated, RasConnectionState.Connected);
                DialCompleted?.Invoke(this, new DialCompletedEventArgs(handle, null, true));
            }
            catch (Exception ex)
            {
                DialCompleted?.Invoke(this, new DialCompletedEventArgs(handle, ex, false));
            }
        }

        private void Raise(params RasConnectionState[] states)
        {
            foreach (var state in states)
            {
                StateChanged?.Invoke(this, new StateChangedEventArgs(state));
            }
        }

        public void Dispose()
        {
        }
    }

    public class RasConnection
    {
        // One file a connection, named by the handle's id, a dot, then the escaped entry name.
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "DotRas.connections");
        private string _file;

        public string EntryName { get; private set; }

        public static ReadOnlyCollection<RasConnection> GetActiveConnections()
        {
            Directory.CreateDirectory(Folder);
            return Directory.GetFiles(Folder)
                .Select(file => new RasConnection
                {
                    _file = file,
                    EntryName = Uri.UnescapeDataString(Path.GetFileName(file).Split(new[] { '.' }, 2)[1])
                })
                .ToList().AsReadOnly();
        }

        /// <summary>
        /// The connection's file is deleted, so no process lists it any longer and a watcher on its
        /// handle sees it gone at its next poll; the real HangUp ends the link through the remote
        /// access service.
        /// </summary>
        public void HangUp()
        {
            File.Delete(_file);
        }

        internal static void Record(RasHandle handle, string entryName)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, handle.Id + "." + Uri.EscapeDataString(entryName)), "");
        }

        internal static bool IsActive(RasHandle handle)
        {
            return Directory.GetFiles(Folder, handle.Id + ".*").Any();
        }
    }

    /// <summary>
    /// Checks every half second whether its connection is still there.
    /// </summary>
    public class RasConnectionWatcher : IDisposable
    {
        private Timer _timer;

        public RasHandle Handle { get; set; }
        public event EventHandler<RasConnectionEventArgs> Disconnected;

        public bool EnableRaisingEvents
        {
            get { return _timer != null; }
            set
            {
                if (value && _timer == null)
                {
                    _timer = new Timer(Poll, null, 500, 500);
                }
                else if (!value)
                {
                    Interlocked.Exchange(ref _timer, null)?.Dispose();
                }
            }
        }

        private void Poll(object state)
        {
            if (RasConnection.IsActive(Handle))
            {
                return;
            }

            // Exchange lets only one poll take the timer, so Disconnected fires at most once and
            // polling then stops for good.
            var timer = Interlocked.Exchange(ref _timer, null);
            if (timer != null)
            {
                timer.Dispose();
                Disconnected?.Invoke(this, new RasConnectionEventArgs());
            }
        }

        public void Dispose()
        {
            EnableRaisingEvents = false;
        }
    }
}
