/*
 * Stores one state object per command id in a concurrent dictionary, and Set overwrites any
 * earlier value for that id.
 */
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using System;
using System.Collections.Concurrent;

namespace Jalvivia.VPN.Application.Commands.Infrastructure
{
    public class ExecutionContext
        : IExecutionContext
    {
        private readonly ConcurrentDictionary<Guid, object> _keys =
            new ConcurrentDictionary<Guid, object>();

        public void Set<T>(Guid commandId, T state)
        {
            _keys.AddOrUpdate(commandId, key => state, (key, oldValue) => state);
        }

        public T Get<T>(Guid commandId)
        {
            if (_keys.TryGetValue(commandId, out object item))
            {
                return (T)item;
            }
            // An unknown id gives default(T), such as null for reference types. A stored value of
            // another type throws on the cast above.
            return default(T);
        }
    }
}
