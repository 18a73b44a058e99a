/*
 * Typed state store keyed by a command's Guid, such as CommandData.CommandId.
 */
namespace Jalvivia.VPN.Contracts.Commands.Infrastructure
{
    using System;

    public interface IExecutionContext
    {
        void Set<T>(Guid commandId, T state);
        T Get<T>(Guid commandId);
    }
}
