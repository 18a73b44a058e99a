namespace Jalvivia.VPN.Contracts.Services
{
    /// <summary>
    /// Contract for sending a single text notification.
    /// </summary>
    public interface INotifier
    {
        void Notify(string message);
    }
}
