using Jalvivia.VPN.Contracts.Services;
using System;

namespace Jalvivia.VPN.Application.Services
{
    /// <summary>
    /// Writes each notification as one line on standard output, which the calling application reads.
    /// </summary>
    public class ConsoleNotifier
        : INotifier
    {
        // Ctor
        public ConsoleNotifier(ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void Notify(string message)
        {
            _log.Info($"Notify: {message}");
            Console.WriteLine(message);
        }

        private readonly ILog _log;
    }
}
