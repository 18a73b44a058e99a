/*
 * Resolves services by type, either generically or from a runtime Type object.
 */
namespace Jalvivia.VPN.Contracts.Services
{
    using System;

    public interface IContainer
    {
        T Get<T>();
        object Get(Type t);
    }
}
