/*
 * Logging contract for informational messages and for errors with or without an accompanying
 * message.
 */
namespace Jalvivia.VPN.Contracts.Services
{
    using System;

    public interface ILog
    {
        void Info(string message);
        void Error(Exception exception);
        void Error(string message, Exception exception);
    }
}
