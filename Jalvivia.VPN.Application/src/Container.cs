using Jalvivia.VPN.Contracts.Services;
using System.Collections.Generic;
using System;

namespace Jalvivia.VPN.Application
{
    /// <summary>
    /// Maps each service type to a factory; a singleton's factory hands back the same instance.
    /// </summary>
    public class Container
        : IContainer
    {
        public void Register<T>(Func<IContainer, T> factory)
        {
            _factories[typeof(T)] = container => factory(container);
        }

        public void RegisterSingleton<T>(T instance)
        {
            _factories[typeof(T)] = container => instance;
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type t)
        {
            // An unregistered type yields null; CommandExecutor reports it.
            return _factories.TryGetValue(t, out var factory) ? factory(this) : null;
        }

        private readonly Dictionary<Type, Func<IContainer, object>> _factories =
            new Dictionary<Type, Func<IContainer, object>>();
    }
}
