/*
 * Sends a command data object to the command registered for it. The runtime type of the data picks
 * the closed ICommand<> type. The container supplies that command and an execution context, and
 * the context is returned once the command has run.
 */
using Jalvivia.VPN.Contracts.Commands.Infrastructure;
using Jalvivia.VPN.Contracts.Commands;
using Jalvivia.VPN.Contracts.Errors;
using Jalvivia.VPN.Contracts.Services;
using System;

namespace Jalvivia.VPN.Application.Commands.Infrastructure
{
    public class CommandExecutor
        : ICommandExecutor
    {
        // Ctor
        public CommandExecutor(IContainer container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public IExecutionContext Execute(CommandData commandData)
        {
            if (null == commandData)
            {
                throw new ArgumentNullException(nameof(commandData));
            }

            // For example, a ConnectCommandData argument yields ICommand<ConnectCommandData>,
            // which ConnectCommand implements.
            var commandType = typeof(ICommand<>).MakeGenericType(commandData.GetType());
            dynamic command = _container.Get(commandType);
            if (command == null)
            {
                throw new VpnApplicationException($"No command of type {commandType} was registered in container.");
            }

            var context = _container.Get<IExecutionContext>();
            // Both sides are dynamic, so the call binds at run time to the Execute that takes the
            // concrete data type.
            command.Execute((dynamic)commandData, context);
            return context;
        }

        private readonly IContainer _container;
    }
}
