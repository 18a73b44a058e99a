/*
 * Base for every command payload; each instance gets a fresh Guid when it is constructed.
 */
namespace Jalvivia.VPN.Contracts.Commands.Infrastructure
{
    using System;

    public abstract class CommandData
    {
        /// <summary>
        /// Virtual, so a derived payload can override the id it returns.
        /// </summary>
        public virtual Guid CommandId { get; }

        protected CommandData()
        {
            CommandId = Guid.NewGuid();
        }
    }
}
